namespace PELTARO
{
    /// <summary>Where a login SDK can be used (BaseSDKInfo.AvailableType).</summary>
    public enum EnvironmentEnum
    {
        Domestic = 1,
    }
}
