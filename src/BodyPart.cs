/// <summary>
/// Three customisable body parts: head, body and shoes, in order.
/// </summary>
public enum BodyPart
{
	Head,
	Body,
	Shoes
}
