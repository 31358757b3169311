/*
 * Decides when rewarded video ads and interstitial ads may be shown, using per-day limits and
 * cooldowns kept in the profile. Channel permissions, the user's settings, remote config and
 * network state also decide eligibility. CanWatchVideoAd runs these checks. When isShow is set, it
 * also counts button displays by source and by ad availability, sending an analytics event on
 * every tenth count and saving the counters in PlayerPrefs. ShowVideoAd stores the callbacks,
 * saves the game, sets the bridge NOT_AD flag and plays the ad; onVideoAdFinish then updates
 * times, counters and rewards and runs the stored callback. Refresh resets both daily counters on
 * the first play of the day.
 */
using UnityEngine;
using System;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using System.Collections.Generic;

public class AdProxy : Proxy
{
	protected ProfileVO m_profileVO;
	protected SettingsVO m_settingsVO;

	protected System.Action m_videoAdFinishCallback;
	protected System.Action m_videoAdFailCallback;

	#region advertise

	/// <summary>
	/// Counts video-button displays for each "from" source. Each count wraps at 10 and is stored as
	/// JSON under the same PlayerPrefs key.
	/// </summary>
	private Dictionary<string, int> m_showVedioEvent = new Dictionary<string, int> ();
	/// <summary>
	/// Counts video-button displays, keyed by whether a video ad was ready at the time.
	/// </summary>
	private Dictionary<bool, int> m_hasVedioEvent = new Dictionary<bool, int> ();

	public AdProxy() : base("proxy_ad")
	{
		if (PlayerPrefs.HasKey ("m_showVedioEvent")) {
			string s = PlayerPrefs.GetString ("m_showVedioEvent");
			try
			{
				// Stored JSON that fails to parse falls back to an empty dictionary, so
				// construction does not fail.
				m_showVedioEvent = JsonTool.Deserialize<Dictionary<string, int>>(s);
			}
			catch (Exception)
			{
				m_showVedioEvent = new Dictionary<string, int> ();
			}
		}
		if (PlayerPrefs.HasKey ("m_hasVedioEvent")) {
			string s = PlayerPrefs.GetString ("m_hasVedioEvent");
			try
			{
				m_hasVedioEvent = JsonTool.Deserialize<Dictionary<bool, int>>(s);
			}
			catch (Exception)
			{
				m_hasVedioEvent = new Dictionary<bool, int> ();
			}
		}
	}

	public void LoadSaveData(AllSaveData saveData)
    {
        m_profileVO = saveData.m_profileVO;
        m_settingsVO = saveData.m_settingsVO;
    }

    public void Refresh()
    {
        BridgeProxy bridgeProxy = Facade.RetrieveProxy("proxy_bridge") as BridgeProxy;
        // This relies on BridgeProxy's IS_TODAY_FIRST_PLAY being set before Refresh runs.
        if (bridgeProxy.IS_TODAY_FIRST_PLAY)
        {
            m_profileVO.m_showFullScreenAdTimes = 0;
            m_profileVO.m_showFreeSpeedupTimes = 0;
        }
    }

    public bool CanWatchVideoAd(int speedUpType, bool isShow, string from = "default")
    {
        if (!GameChannelMgr.SharedInstance.AllowVideoAD)
            return false;

        if(Application.internetReachability == NetworkReachability.NotReachable)
            return false;

        // Option 0 turns video ads off completely. Option 1 refuses them on a carrier data
        // network. Both cases pass false as the middle SetCarrierEnable argument.
        if (m_settingsVO.m_adSpeedupOption == 0)
        {
            PELTARO.AdManager.instance.SetCarrierEnable(true, false, true);
            return false;
        }
			
        if (m_settingsVO.m_adSpeedupOption == 1 && Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            PELTARO.AdManager.instance.SetCarrierEnable(true, false, true);
            return false;
        }

        PELTARO.AdManager.instance.SetCarrierEnable(true, true, true);

        // 当天次数达到上线
        RemoteConfigProxy rc = Facade.RetrieveProxy("proxy_remote_config") as RemoteConfigProxy;
        // The limit defaults to 10 views per day when remote config has no value.
        if (m_profileVO.m_showFreeSpeedupTimes >= rc.GetNumParam1("AdDayLimit", 10))
            return false;

        // 冷却时间未到
        if (speedUpType == 1)
        {
            if (m_profileVO.m_time - m_profileVO.m_lastFreeSpeedupTime <= rc.GetNumParam1("AdCoolDownTimeSickroom", 600))
                return false;
        }
        else if (speedUpType == 2)
        {
            if (m_profileVO.m_time - m_profileVO.m_lastFreeSpeedupTime <= rc.GetNumParam1("AdCoolDownTimeOther", 1800))
                return false;
        }
        else if (speedUpType == 0)
        {
        }

        // The counters below change whether or not an ad is ready; the method's result is only
        // whether an ad is ready.
        bool hasVideoAd = AdMgr.SharedInstance.HasVideoAd;
        if (isShow) {
			int every = 10;
			if (!m_showVedioEvent.ContainsKey (from))
			{
				m_showVedioEvent [from] = 1;
			}
			else
			{
				m_showVedioEvent [from]++;
			}
			// Keys are copied into a list so values can be changed while looping. For example, a
			// count of 9 that rises to 10 sends one event and drops to 0.
			List<string> keys = new List<string>(m_showVedioEvent.Keys);
			foreach (string key in keys) {
				if (m_showVedioEvent [key] >= every) {
					m_showVedioEvent [key] -= every;
					SendNotification ("17-01", new EventsInfo ("ShowVideoBtnFrom", key));
				}
			}
			PlayerPrefs.SetString ("m_showVedioEvent", JsonTool.Serialize (m_showVedioEvent));

			if (!m_hasVedioEvent.ContainsKey (hasVideoAd))
			{
				m_hasVedioEvent [hasVideoAd] = 1;
			}
			else
			{
				m_hasVedioEvent [hasVideoAd]++;
			}
			List<bool> bKeys = new List<bool>(m_hasVedioEvent.Keys);
			foreach (bool key in bKeys) {
				if (m_hasVedioEvent [key] >= every) {
					m_hasVedioEvent [key] -= every;
					SendNotification ("17-01", new EventsInfo ("CheckVideoAdStatus", key.ToString ()));
				}
			}
			PlayerPrefs.SetString ("m_hasVedioEvent", JsonTool.Serialize (m_hasVedioEvent));
		}
        return hasVideoAd;
    }

    public bool IsShowingVideoAd()
    {
        return AdMgr.SharedInstance.IsShowingVideoAd;
    }

    public void ShowVideoAd(System.Action finishCallback, System.Action failCallback = null)
    {
        // When ads are not allowed or the device is offline, the fail callback runs at once and
        // nothing is stored.
        if (!GameChannelMgr.SharedInstance.AllowVideoAD || Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (failCallback != null)
                failCallback();
            return;
        }

        m_videoAdFinishCallback = finishCallback;
        m_videoAdFailCallback = failCallback;

		SaveDataProxy saveDataProxy = Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy;
		// The profile is saved before control passes to the ad.
		saveDataProxy.Save();

        // 防止误插屏, 加全屏广告在RUN_OVER情况下弹出
        BridgeProxy bridgeProxy = Facade.RetrieveProxy("proxy_bridge") as BridgeProxy;
        // ShowFullScreenAd uses this flag once, clearing it and skipping one interstitial request.
        bridgeProxy.NOT_AD = true;

		string providerNetwork = string.Empty;
		// PlayVideo returns the provider network name, which is used in the start event; its
		// callback passes on success and the provider.
		providerNetwork = AdMgr.SharedInstance.PlayVideo((bool success, string pn) => {
			onVideoAdFinish(success, pn);
		});
        
		SendNotification ("17-01", new EventsInfo ("VideoAdStart", providerNetwork));
    }

    /// <summary>
    /// 全屏广告
    /// </summary>
    public void ShowFullScreenAd()
    {
        if (!GameChannelMgr.SharedInstance.AllowFullScreenAD || Application.internetReachability == NetworkReachability.NotReachable)
            return;

        // 无全屏广告模式
        if (m_profileVO.m_noAd)
            return;

        BridgeProxy bridgeProxy = Facade.RetrieveProxy("proxy_bridge") as BridgeProxy;
        // One-shot suppression: the flag is cleared here, so only the next request is skipped.
        if (bridgeProxy.NOT_AD)
        {
            bridgeProxy.NOT_AD = false;
            return;
        }

        RemoteConfigProxy rc = Facade.RetrieveProxy("proxy_remote_config") as RemoteConfigProxy;
        // Defaults are 10 interstitials per day and an 1800-second gap. A successful video ad also
        // sets m_lastFullscreenAdTime, so it delays the next interstitial too.
        if (m_profileVO.m_showFullScreenAdTimes >= rc.GetNumParam1("InterstitialLimit", 10))
			return;
		// 冷却时间未到
        if (m_profileVO.m_time - m_profileVO.m_lastFullscreenAdTime <= rc.GetNumParam1("InterstitialDownTime", 1800))
            return;

        if (AdMgr.SharedInstance != null && AdMgr.SharedInstance.HasInterstitialAd)
		{
			AdMgr.SharedInstance.PlayInterstitial(delegate(bool result) {
				onFullScreenAdFinish(result);
			});
			
		}
    }

    protected void onVideoAdFinish(bool success, string providerNetwork)
    {        
        // The video cooldown restarts after both successful and failed views.
        m_profileVO.m_lastFreeSpeedupTime = m_profileVO.m_time;
        if (success)
            SendNotification ("17-01", new EventsInfo ("VideoAdSuccess", providerNetwork));
        else
		    SendNotification ("17-01", new EventsInfo("VedioAdsFinish",success.ToString()));
        if (success)
        {
            m_profileVO.m_lastFullscreenAdTime = m_profileVO.m_time;
            // A successful view counts toward the daily limit, grants one ticket stub and sends
            // "10-24" with value 1.
            ++m_profileVO.m_showFreeSpeedupTimes;
            ++m_profileVO.m_ticketStub;
            SendNotification("10-24", 1);

            // There is no null check here, so ShowVideoAd needs a non-null finishCallback.
            m_videoAdFinishCallback();
        }
        else
        {
            // When no fail callback was given, a localized message box is shown through "11-17"
            // instead.
            if (m_videoAdFailCallback != null)
            {
                m_videoAdFailCallback();
            }
            else
                SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_628")));
        }
    }

    protected void onFullScreenAdFinish(bool success)
    {
        if (success)
        {
            // A failed interstitial leaves both the cooldown and the daily count unchanged.
            m_profileVO.m_lastFullscreenAdTime = m_profileVO.m_time;
            ++m_profileVO.m_showFullScreenAdTimes;
        }
    }

	/// <summary>
	/// 屏幕方向改变事件,补丁
	/// </summary>
	/// <param name="orientation">Orientation.</param>
	public void OnOrientationChange(int orientation) {
		AdMgr.SharedInstance.OnOrientationChange (orientation);
	}
	#endregion
}
