/// <summary>
/// The same three choices, Lerp, Hermite and Berp, for vectors.
/// </summary>
public enum Vector3InterpolationFunction
{
    Lerp,
    Hermite,
    Berp
}
