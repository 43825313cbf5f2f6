/// <summary>
/// Two leaderboard scopes, Local and Global, as a plain enum.
/// </summary>
public enum LeaderboardType
{
	Local,
	Global
}
