namespace PELTARO
{
    /// <summary>The payment SDKs; each value is also the name of its IAPSDKInfo class.</summary>
    public enum IAPSDKEnum
    {
        DummyIAPSDKInfo,
        HuaWeiIAPSDKInfo,
        YiJieIAPSDKInfo,
        UnityIAPSDKInfo,
        JinLiIAPSDKInfo,
        OppoIAPSDKInfo,
        VivoIAPSDKInfo,
        MeiZuIAPSDKInfo,
        UCIAPSDKInfo,
        WDJIAPSDKInfo,
        MidasIAPSDKInfo,
        ZSYIAPSDKInfo,
        YSDKIAPSDKInfo,
    }
}
