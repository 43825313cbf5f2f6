/// <summary>
/// Four control states: free, locked, network-locked and animation-driven.
/// </summary>
public enum ControlState
{
	Free,
	Locked,
	NetworkLocked,
	Animation
}
