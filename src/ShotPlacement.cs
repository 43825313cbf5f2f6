/// <summary>
/// Three shot placements: two-pointer, three-pointer and backcourt, by distance order.
/// </summary>
public enum ShotPlacement
{
	TwoPointer,
	ThreePointer,
	Backcourt
}
