/// <summary>
/// Packet codes the receiver reads as PacketType: PlayerMove is POSITION_PLAYER, PlayerGiveBall is
/// GET_BALL.
/// </summary>
public enum MultiplayEventCode
{
	PlayerMove = 9,
	PlayerGiveBall = 10
}
