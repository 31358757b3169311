// The video ad networks a channel shows (ChannelConfigVO.VidelAds).
public enum VedioAdType
{
    UnityAds,
    Vungle
}
