/// <summary>
/// Five game types with explicit values zero through four, Arcade first.
/// </summary>
public enum GameType
{
	Arcade = 0,
	Challenges = 1,
	Tutorial = 2,
	ArcadeMultiplayer = 3,
	Defender = 4
}
