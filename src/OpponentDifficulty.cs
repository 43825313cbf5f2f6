/// <summary>
/// Stored under the "GameDifficulty" key and read back as a GameDifficulty, so Normal is Medium's 1.
/// </summary>
public enum OpponentDifficulty
{
	Normal = 1
}
