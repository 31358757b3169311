// The full-screen (interstitial) ad networks a channel shows (ChannelConfigVO.FullScreenAds).
public enum FullScreenAdType
{
    Chartboost
}
