/// <summary>
/// Power-up kinds: none, four multipliers, extra time, dunk power, mystery box.
/// </summary>
public enum PowerUpType
{
	None,
	Multiplier2X,
	Multiplier4X,
	Multiplier6X,
	Multiplier8X,
	ExtraTime,
	DunkPower,
    MysteryBox
}
