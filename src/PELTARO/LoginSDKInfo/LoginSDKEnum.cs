namespace PELTARO
{
    /// <summary>The login SDKs; each value is also the name of its LoginSDKInfo class.</summary>
    public enum LoginSDKEnum
    {
        DummyLoginSDKInfo,
        SMSLoginSDKInfo,
        MsdkLoginSDKInfo,
        YsdkLoginSDKInfo,
        YiJieLoginSDKInfo,
        HuaWeiLoginSDKInfo,
        WeChatLoginSDKInfo,
        DouYuLoginSDKInfo,
    }
}
