/// <summary>
/// Per-channel configuration: allowed video and full-screen ad types, shop item count, feature
/// toggles such as gift packs, outside links, rating, code redeem, game services and pop-ups,
/// payment and login types, IAP file and item IDs, and branding strings.
/// </summary>
public class ChannelConfigVO
{
    public string m_id;
    public VedioAdType[] VidelAds;
    public FullScreenAdType[] FullScreenAds;
    public bool AllowGiftpack;
    public int ShopItemCount;
    public bool AllowOutsideLink;
    public bool AllowKTPlay;
    public bool AllowHealthGameLogo;

    public string ChannelColor;
    public string ChannelMark;
    public string ChannelName;
    //远程配置中用到的key值
    public string RemoteConfigPath;

    public bool AllowContinueIAPCheatTest;
    public bool AllowSodaWorldAD;
    public bool AllowRewardedWall;
    public bool AllowRating;
    public bool AllowCodeRedeem;
    public bool AllowMoreGameBtn;
    public bool AllowGameCenter;
    public bool AllowGooglePlayGameServises;
    public PaymentType PaymentType;
    public LoginType LoginType;
    public string IapItemFileName;
    public string[] IapItemIDs;
    public bool AllowPopUp;
    public bool AllowWatchSickroom;
    public bool UseGlobalGiftpack;
    public string AnncSwitch;
    public bool GreenSwitch;
    public string UMengChannelID;
}
