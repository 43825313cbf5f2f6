/// <summary>
/// Two disconnect reasons: the opponent left, or a timeout occurred.
/// </summary>
public enum DisconnectReason
{
	OpponentLeft,
	Timeout
}
