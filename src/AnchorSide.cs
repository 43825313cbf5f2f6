/// <summary>
/// Four screen edges an element can anchor to: top, right, bottom, left.
/// </summary>
public enum AnchorSide
{
	ScreenTop,
	ScreenRight,
	ScreenBottom,
	ScreenLeft
}
