/// <summary>
/// System dialog choices: none, Facebook connect prompt, or review request.
/// </summary>
public enum SystemDialog
{
	None,
	ConnectWithFacebook,
	LeaveAReview
}
