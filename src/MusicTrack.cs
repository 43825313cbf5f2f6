/// <summary>
/// Three music tracks, for title, store and game, in order.
/// </summary>
public enum MusicTrack
{
	Title,
	Store,
	Game
}
