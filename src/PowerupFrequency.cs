/// <summary>
/// Five power-up frequency levels, ordered from VeryLow up to VeryHigh.
/// </summary>
public enum PowerupFrequency
{
	VeryLow,
	Low,
	Medium,
	High,
	VeryHigh
}
