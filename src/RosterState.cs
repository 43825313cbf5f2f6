/// <summary>
/// Six roster tabs with explicit values zero through five, Teams first.
/// </summary>
public enum RosterState
{
	Teams = 0,
	Shoes = 1,
	Balls = 2,
	Dunks = 3,
	Coins = 4,
	Extras = 5
}
