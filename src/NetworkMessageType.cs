/// <summary>
/// Packet codes the receiver reads as PacketType: Score is SCORE.
/// </summary>
public enum NetworkMessageType
{
	Score = 12
}
