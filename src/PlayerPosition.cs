/// <summary>
/// Where a player is placed on the court.
/// </summary>
public enum PlayerPosition
{
	None
}
