/// <summary>
/// 看视频广告加速的种类（AdProxy.CanWatchVideoAd 的 speedUpType）：1 病房，冷却 AdCoolDownTimeSickroom；2 其它，冷却 AdCoolDownTimeOther
/// </summary>
public static class AdsID
{
    public const int ADS_INSTANT_BUILD = 1;
    public const int ADS_INSTANT_WORK = 1;
    public const int ADS_INSTANT_UPGRADE = 1;
    public const int ADS_INSTANT_TRAINING = 2;
    public const int ADS_INSTANT_PILL_RESEARCH = 2;
}
