/*
 * Loads the settings of the channel this build names on first use of SharedInstance, and exposes
 * them as read-only properties. The constructor parses GameChannel.Channel into CHANNELS. It then
 * picks from the ChannelConfigVO list the entry whose m_id equals that same string, so the enum
 * name and the config id must match exactly. Every other member reads the chosen config, and a
 * missing entry is replaced by a default one so callers never see a null config.
 */
using System.Collections.Generic;
using UnityEngine;

// The channel this build is for (GameChannel, from the ChannelConfig resource) and the switches of that channel
// (one ChannelConfigVO per channel in Settings/ChannelConfigVO).
public class GameChannelMgr
{
    public enum CHANNELS
    {
        None,
        Org,
        iOS,
        GooglePlay,
        Tencent,
        ChineseSMS_Payment,
        ChineseSpecialPayment,
        ChineseOfficial,
        GameWorks,
        NewChinaAndroid
    }

    public const string CHANNEL_CONFIG_DATA = "Settings/ChannelConfigVO";

    protected static GameChannelMgr m_instance = null;
    public static GameChannelMgr SharedInstance
    {
        get
        {
            // Created lazily on first access, so the resource is read and parsed only once.
            if (m_instance == null)
                m_instance = new GameChannelMgr();
            return m_instance;
        }
    }

    protected CHANNELS m_channel = CHANNELS.None;
    protected ChannelConfigVO m_config;

    protected GameChannelMgr()
    {
        // On a failed parse TryParse leaves m_channel at its default, None; the name match is
        // case-sensitive.
        if (!System.Enum.TryParse(GameChannel.Channel, out m_channel))
            Debug.LogError("Unknown channel: " + GameChannel.Channel);
        List<ChannelConfigVO> configs = JsonTool.Deserialize<List<ChannelConfigVO>>(Resources.Load<TextAsset>(CHANNEL_CONFIG_DATA).text);
        // Find returns the first entry whose id matches; later duplicates are ignored.
        m_config = configs.Find(c => c.m_id == GameChannel.Channel);
        if (m_config == null)
        {
            Debug.LogError("No ChannelConfigVO for channel " + GameChannel.Channel + ": every channel switch is off");
            m_config = new ChannelConfigVO();
            // An empty array, not null, so code looping over IapItemIDs still works when there is
            // no config.
            m_config.IapItemIDs = new string[0];
        }
    }

    public CHANNELS CurrentChannel { get { return m_channel; } }
    public string CurrentSubChannelID { get { return GameChannel.SubChannel; } }

    public string ChannelName { get { return m_config.ChannelName; } }
    public string ChannelMark { get { return m_config.ChannelMark; } }
    public string UMengChannelID { get { return m_config.UMengChannelID; } }
    public string RemoteConfigPath { get { return m_config.RemoteConfigPath; } }
    public LoginType LoginType { get { return m_config.LoginType; } }
    public string IapItemFileName { get { return m_config.IapItemFileName; } }
    public string[] IapItemIDs { get { return m_config.IapItemIDs; } }
    public int ShopItemCount { get { return m_config.ShopItemCount; } }

    /// <summary>
    /// A channel allows video ads when its list names at least one network; null and empty both
    /// mean off.
    /// </summary>
    public bool AllowVideoAD { get { return m_config.VidelAds != null && m_config.VidelAds.Length > 0; } }
    public bool AllowFullScreenAD { get { return m_config.FullScreenAds != null && m_config.FullScreenAds.Length > 0; } }
    /// <summary>
    /// Only the exact text "on" turns announcements on; any other value, a difference in case
    /// included, counts as off.
    /// </summary>
    public bool AllowAnnc { get { return m_config.AnncSwitch == "on"; } }
    public bool IsGreenSwitch { get { return m_config.GreenSwitch; } }
    public bool AllowGiftpack { get { return m_config.AllowGiftpack; } }
    public bool UseGlobalGiftpack { get { return m_config.UseGlobalGiftpack; } }
    public bool AllowOutsideLink { get { return m_config.AllowOutsideLink; } }
    public bool AllowKTPlay { get { return m_config.AllowKTPlay; } }
    public bool AllowContinueIAPCheatTest { get { return m_config.AllowContinueIAPCheatTest; } }
    public bool AllowSodaWorldAD { get { return m_config.AllowSodaWorldAD; } }
    public bool AllowRewardedWall { get { return m_config.AllowRewardedWall; } }
    public bool AllowRating { get { return m_config.AllowRating; } }
    public bool AllowCodeRedeem { get { return m_config.AllowCodeRedeem; } }
    public bool AllowMoreGameBtn { get { return m_config.AllowMoreGameBtn; } }
    public bool AllowGameCenter { get { return m_config.AllowGameCenter; } }
    public bool AllowGooglePlayGameServises { get { return m_config.AllowGooglePlayGameServises; } }
    public bool AllowPopUp { get { return m_config.AllowPopUp; } }
    public bool AllowWatchSickroom { get { return m_config.AllowWatchSickroom; } }
}
