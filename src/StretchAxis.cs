/// <summary>
/// Two stretch axes, X and Y, as a plain enum.
/// </summary>
public enum StretchAxis
{
    X,
    Y
}
