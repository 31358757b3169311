namespace PELTARO
{
    /// <summary>Project types an SDK is available for (BaseSDKInfo.AvailableType).</summary>
    public enum ProjectType
    {
        Mainland = 1,
    }
}
