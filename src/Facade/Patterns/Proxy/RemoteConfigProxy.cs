/*
 * Applies a remote key/value configuration fetched from a channel-specific path, and caches it
 * encrypted on disk so the last good copy is applied again at load. Downloaded and cached text
 * both pass through TryParseCfg. It reorders ad providers, replaces the switch, number and text
 * tables, pushes URLs and hashes to other proxies and checks the blacklist. The getters return the
 * caller's defaults until a config has parsed. FetchCheck throttles Fetch by profile time, so
 * LoadSaveData must first supply m_profileVO.
 */
using System;
using PureMVC.Patterns;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using PELTARO;
using CodeStage.AntiCheat.Common;
using CodeStage.AntiCheat.Storage;

public class RemoteConfigProxy : Proxy
{
	protected Dictionary<string, bool> m_remoteSwitcher;
	protected Dictionary<string, int> m_remoteParam1;
	protected Dictionary<string, string> m_remoteText;
    protected ProfileVO m_profileVO;
    /// <summary>
    /// Profile time of the last Fetch; it starts at 0, so the first FetchCheck fetches once profile
    /// time reaches 7200.
    /// </summary>
    protected double m_lastFetchTime;
    public string m_localFilePath;
    public new const string NAME = "proxy_remote_config";
    public RemoteConfigProxy() : base("proxy_remote_config")
	{
        m_localFilePath = Application.persistentDataPath + "/RemoteConfig.cfg";
        // A year-1 date means no config has parsed yet; TryParseCfg sets UTC now.
        UPDATE_TIME = new DateTime(1, 1, 1);
	}
    public DateTime UPDATE_TIME
    {
        get;
        set;
    }
    public void LoadSaveData(AllSaveData save)
    {
        m_profileVO = save.m_profileVO;
        ReadLocalRemoteConfig();
    }

    public void FetchCheck()
    {
        double elapsedTime = m_profileVO.m_time - m_lastFetchTime;
        if (elapsedTime >= 7200)
        {
            Fetch();
        }
    }

    public void Fetch()
    {
        // Stamped before downloading, so a failed download still waits the full interval.
        m_lastFetchTime = m_profileVO.m_time;
        string remoteConfigPathForCurrentChannel = GameChannelMgr.SharedInstance.RemoteConfigPath;
        Debug.Log("Download remoteConfig path: " + remoteConfigPathForCurrentChannel);
        GameFacade.Instance.DownloadFile("https://gamecdn.example/" + remoteConfigPathForCurrentChannel, onDownloadDone);
    }
    public bool IsEnable(string key, bool defaultStatus = false)
	{
		if (m_remoteSwitcher == null)
		{
			return defaultStatus;
		}
		bool val;
		if (m_remoteSwitcher.TryGetValue(key, out val))
		{
			return val;
		}
		return defaultStatus;
	}

	public float GetNumParam1(string key, float defaultVal)
	{
		if (m_remoteParam1 == null)
		{
			return defaultVal;
		}
		int val;
		if (m_remoteParam1.TryGetValue(key, out val))
		{
			// Stored as int and widened to float.
			return val;
		}
		return defaultVal;
	}

	public int GetNumParam1ToInt(string key, int defaultVal)
	{
		if (m_remoteParam1 == null)
		{
			return defaultVal;
		}
		int val;
		if (m_remoteParam1.TryGetValue(key, out val))
		{
			return val;
		}
		return defaultVal;
	}

	public string GetRemoteText(string key, string defaultVal)
	{
		if (m_remoteText == null)
		{
			return defaultVal;
		}
		string val = defaultVal;
		// TryGetValue sets val to null on a miss, so the default is returned explicitly.
		if (m_remoteText.TryGetValue(key, out val))
		{
			return val;
		}
		return defaultVal;
	}

     protected void onDownloadDone(WWW www)
    {
        // Download errors are dropped; the current config stays in effect.
        if (!string.IsNullOrEmpty(www.error))
        {
            return;
        }
        string text = www.text;
        try
        {
            // Only text that parses is encrypted to disk and announced with "10-15". Exceptions
            // from parsing, applying or writing are logged and leave the file as it was.
            if (TryParseCfg(text))
            {
                File.WriteAllText(m_localFilePath, EncryptTool.Encryptor(text));
                SendNotification("10-15");
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    protected bool TryParseCfg(string data)
    {
        RemoteConfig newConfig = null;
        if (RemoteConfig.TryParse(data, out newConfig))
        {
            Debug.Log("刷新广告配置权重");
            try
            {
                // Add throws if the config already has a "Wall" key; the inner catch then skips
                // the reorder, but settings are still applied.
                if (GameChannelMgr.SharedInstance.AllowRewardedWall)
                {
                    Debug.Log("Ad:Add rewardWall config");
                    newConfig.m_adWeightCfg.Add("Wall", new List<Dictionary<string, int>>() { new Dictionary<string, int>() { { "Tapjoy", 10 } } });
                }
                SingletonMonoBehaviourClass<AdManager>.instance.ReorderProviderPriority(newConfig.m_adWeightCfg);
            }
            catch (Exception e)
            {
                Debug.Log(e.Message + "|" + e.StackTrace);
            }
            // An exception here or in CheckBlackList leaves TryParseCfg, so UPDATE_TIME stays
            // unchanged and callers treat the config as failed.
            RefreshAllSettings(newConfig);
            CheckBlackList(newConfig);
            UPDATE_TIME = DateTime.UtcNow;
            return true;
        }
        return false;
    }

    private void RefreshAllSettings(RemoteConfig rc)
    {
        // Tables are swapped whole, so keys missing from the new config fall back to defaults.
        m_remoteSwitcher = rc.m_remoteSwitcher;
        m_remoteParam1 = rc.m_remoteParam1;
        m_remoteText = rc.m_remoteText;

        BillboardProxy bp = Facade.RetrieveProxy("proxy_billboard") as BillboardProxy;
        BridgeProxy br = Facade.RetrieveProxy("proxy_bridge") as BridgeProxy;
        TwoDcodeProxy tcp = Facade.RetrieveProxy("proxy_twodcode") as TwoDcodeProxy;
		LocalizationProxy lp = Facade.RetrieveProxy ("proxy_localization") as LocalizationProxy;
		NarrativeProxy nap = Facade.RetrieveProxy ("proxy_narrative") as NarrativeProxy;
		GiftPackProxy gpp = Facade.RetrieveProxy ("proxy_gift_pack") as GiftPackProxy;

        bp.UpdateAnnounce(rc);
        tcp.UpdateMarketUrl(rc.m_downloadQrCodeUrl, rc.m_downloadQrCodeMd5);
        br.LOG_FILTER = rc.m_logFilter;
        // Runs after m_remoteText is replaced so the new URL and MD5 values are read; missing keys
        // pass empty strings.
        lp.UpdateLocalizationText (GetRemoteText("localizeUrl",string.Empty), GetRemoteText("localizeMd5",string.Empty));
		lp.UpdateStringTableText (GetRemoteText("stringTableUrl",string.Empty), GetRemoteText("stringTableMd5",string.Empty));
		GameFacade.Instance.UpdateAppMinVersion(rc);
		nap.UpdateExJoke (GetRemoteText("exJokeUrl",string.Empty), GetRemoteText("exJokeMd5",string.Empty));
		nap.UpdateExBoardcast (GetRemoteText("exBoardcastUrl",string.Empty), GetRemoteText("exBoardcastMd5",string.Empty));
		gpp.RefreshGiftPackData ();
    }

    private void CheckBlackList(RemoteConfig rc)
    {
        // An absent or empty list changes nothing, and an already flagged profile is not flagged
        // again.
        if (rc.m_blacklist != null && rc.m_blacklist.Count > 0)
        {
            ProfileProxy pp = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
            if (!pp.IsCheater())
            {
                if (rc.m_blacklist.Contains(pp.PROFILE_VO.m_deviceID)
                    || rc.m_blacklist.Contains(pp.PROFILE_VO.m_clientId)
                    || rc.m_blacklist.Contains(SystemInfo.deviceUniqueIdentifier))
                {
					pp.SetAsCheater("BlackList");
                }
            }
        }
    }

    protected bool ReadLocalRemoteConfig()
    {
        if (!File.Exists(m_localFilePath))
        {
            return false;
        }
        try
        {
            string encrypted = File.ReadAllText(m_localFilePath);
            string lastCfgStr =  EncryptTool.Decryptor(encrypted);
            // An empty decrypted text counts as no config; decrypt errors are caught below.
            if (lastCfgStr != null && !string.IsNullOrEmpty(lastCfgStr) && TryParseCfg(lastCfgStr))
            {
                return true;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
        return false;
    }

    protected string GetLocalCfgMd5()
    {
        if (!File.Exists(m_localFilePath))
        {
            return string.Empty;
        }
        try
        {
            string encrypted = File.ReadAllText(m_localFilePath);
            string lastCfgStr = EncryptTool.Decryptor(encrypted);
            // Hash of the decrypted cached text; empty when the file is missing or reading fails.
            return MD5Tool.GetMD5(lastCfgStr);
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
        return string.Empty;
    }
}
