/// <summary>
/// The curve Easing applies; the power curves steepen from Quadratic to Quintic.
/// </summary>
public enum EasingType
{
	Linear,
	Sine,
	Quadratic,
	Cubic,
	Quartic,
	Quintic
}
