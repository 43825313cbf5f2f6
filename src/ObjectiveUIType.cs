/// <summary>
/// Two objective display kinds: time-based or shot-based, in that order.
/// </summary>
public enum ObjectiveUIType
{
	Time,
	Shots
}
