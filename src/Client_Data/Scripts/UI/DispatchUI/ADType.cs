/// <summary>
/// 看视频广告加速的种类（AdProxy.CanWatchVideoAd 的 speedUpType，同 AdsID）
/// </summary>
public enum ADType
{
    TrainingBoost = AdsID.ADS_INSTANT_TRAINING,
}
