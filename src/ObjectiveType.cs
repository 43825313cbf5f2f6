/// <summary>
/// Five objective kinds: score, shots in a row, perfect shots, dunks.
/// </summary>
public enum ObjectiveType
{
    Score,
    ShotsInARow,
    PerfectShots,
    Dunks,
    PerfectDunks
}
