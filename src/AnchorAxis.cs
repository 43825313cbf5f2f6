/// <summary>
/// Two anchor axes, X and Y, as a plain enum.
/// </summary>
public enum AnchorAxis
{
    X,
    Y
}
