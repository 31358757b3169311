/// <summary>How a share request ended.</summary>
public enum SocialResponseState
{
	Success,
	Fail,
	Cancel,
}
