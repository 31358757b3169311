namespace PELTARO
{
    /// <summary>The hot update SDKs; each value is also the name of its HotUpdateSDKInfo class.</summary>
    public enum HotUpdateSDKEnum
    {
        DummyHotUpdateSDKInfo,
        LeBianHotUpdateSDKInfo,
    }
}
