/// <summary>
/// Two scoreboard sources: local scores or Facebook friends, in order.
/// </summary>
public enum ScoreboardType
{
	Local,
	FacebookFriends
}
