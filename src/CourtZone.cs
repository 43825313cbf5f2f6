/// <summary>
/// Two court zones, split by the perimeter: outside or inside.
/// </summary>
public enum CourtZone
{
	OutsidePerimeter,
	InsidePerimeter
}
