/// <summary>Provider types (SDK PTYPE, lower case) as the account lists them.</summary>
public static class LoginPlatformType
{
	public const string SMS = "sms";
	/// <summary>Prefix of the OneSDK (YiJie) types: "onesdk,&lt;channel id&gt;".</summary>
	public const string ONESDK_PRIFIX_NAME = "onesdk";
}
