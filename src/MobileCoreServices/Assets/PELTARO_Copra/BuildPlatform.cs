namespace PELTARO
{
    /// <summary>Platforms an SDK is available on (flags in BaseSDKInfo.AvailablePlatform).</summary>
    [System.Flags]
    public enum BuildPlatform
    {
        iOS = 1,
        Android = 2,
    }
}
