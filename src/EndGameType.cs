/// <summary>
/// Six ways a game can end, from clock expiry to quits.
/// </summary>
public enum EndGameType
{
	GameClockExpired,
	OutOfBalls,
	TooManyMisses,
	Quit,
	MultiplayerOver,
	OpponentQuit
}
