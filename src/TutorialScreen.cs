/// <summary>
/// Ten tutorial screens covering shooting, power bar, power-ups, dunks, wind.
/// </summary>
public enum TutorialScreen
{
	Shooting,
	PowerBar,
	PowerUpsMultiplier,
	PowerUpsDunk,
	Dunk,
	DunkCircle,
	DunkFail,
	DunkEnd,
	MainEnd,
	Wind
}
