namespace PELTARO
{
    /// <summary>
    /// The platform a manager runs on; same values as the BuildPlatform flags in BaseSDKInfo.AvailablePlatform.
    /// </summary>
    public enum PlatformEnum
    {
        iOS = 1,
        Android = 2,
    }
}
