/// <summary>
/// Three interpolation choices for scalar values: Lerp, Hermite and Berp.
/// </summary>
public enum InterpolationFunction
{
    Lerp,
    Hermite,
    Berp
}
