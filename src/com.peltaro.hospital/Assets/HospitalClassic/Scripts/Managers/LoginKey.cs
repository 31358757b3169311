/// <summary>Keys in the login server's answers.</summary>
public static class LoginKey
{
	/// <summary>Prefix of an error detail that carries the server's JSON response.</summary>
	public const string DETAIL_RESPONSE = "response:";
	public const string DETAIL = "detail";
	/// <summary>Time (ticks) until which the account is blocked.</summary>
	public const string OP_TIME = "op_time";
	/// <summary>Channel id in the extra data of a OneSDK (YiJie) provider.</summary>
	public const string ONESDK_CHANNEL_ID = "channelid";
}
