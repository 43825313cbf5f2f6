/// <summary>
/// Five ratings ordered from Early through Perfect to Late, symmetrically.
/// </summary>
public enum ScoreRating
{
    Early,
    SlightlyEarly,
    Perfect,
    SlightlyLate,
    Late
}
