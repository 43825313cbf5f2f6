/// <summary>
/// Two menu states with explicit values: Arcade 0, Store 1.
/// </summary>
public enum MenuState
{
	Arcade = 0,
	Store = 1
}
