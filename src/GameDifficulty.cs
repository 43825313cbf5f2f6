/// <summary>
/// Three difficulty levels, Easy, Medium and Hard, in rising order.
/// </summary>
public enum GameDifficulty
{
	Easy,
	Medium,
	Hard
}
