/// <summary>
/// Names five ad network choices, including Alternate and Split options.
/// </summary>
public enum AdNetwork
{
	Chartboost,
	Alternate,
	Split,
	Vungle,
	Unity
}
