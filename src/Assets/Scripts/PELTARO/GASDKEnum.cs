namespace PELTARO
{
    /// <summary>Analytics networks an event can be limited to; none is linked into this build.</summary>
    public enum GASDKEnum
    {
    }
}
