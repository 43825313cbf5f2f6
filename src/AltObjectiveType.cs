/// <summary>
/// Four alternate objective kinds: streaks, perfect shots, dunks, perfect dunks.
/// </summary>
public enum AltObjectiveType
{
	ShotsInARow,
	PerfectShots,
	Dunks,
	PerfectDunks
}
