/// <summary>
/// By declaration order: MainButton is 0 through Switch at 5.
/// </summary>
public enum UISound
{
	MainButton,
	AltButton,
	BackButton,
	Swipe,
	SwipeAlt,
	Switch
}
