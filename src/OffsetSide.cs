/// <summary>
/// Four offset positions combining left/right with bottom/centre, in order.
/// </summary>
public enum OffsetSide
{
	LeftBottom,
	LeftCenter,
	RightBottom,
	RightCenter
}
