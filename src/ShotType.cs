/// <summary>
/// Four shot types with explicit values zero to three.
/// </summary>
public enum ShotType
{
	Jump = 0,
	Dunk = 1,
	Machine = 2,
	AlleyOop = 3
}
