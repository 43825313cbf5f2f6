/// <summary>
/// Two stats scopes with explicit values: current game 0, all-time 1.
/// </summary>
public enum StatsCategory
{
	CurrentGame = 0,
	AllTime = 1
}
