/*
 * Holds the single announcement shown on the billboard and the saved number of the newest one that
 * has been confirmed. LoadSaveData must run first, giving the save data and an empty affiche.
 * UpdateAnnounce then replaces the affiche from remote config when language and app version pass.
 * HasNewAnnouncement and CanFetchReward compare the affiche number with the saved number.
 * ConfirmAnnouncement raises the saved number and sends the notifications.
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;

/// <summary>
/// 本名黑板
/// </summary>
public class BillboardProxy : Proxy
{
	// 序列化备份
	protected AllSaveData m_saveData;
    protected AfficheVO m_affiche;
    protected Dictionary<string, string> m_text;

    /// <summary>
    /// 当前公告
    /// </summary>
    /// <value>The C ur announcement.</value>
    public AfficheVO CUR_ANNOUNCEMENT
    {
        get 
        {
            if (m_text != null)
            {
                // Text is picked again on each read, so a language change shows up. A language
                // without its own entry falls back to the PRC text.
                m_affiche.m_text = m_text.ContainsKey(Localization.language) ? m_text[Localization.language] : m_text["PRC"];
            }

            return m_affiche; 
        }
    }

	public BillboardProxy () : base("proxy_billboard")
	{
        
	}

	public void LoadSaveData(AllSaveData save)
	{
		m_saveData = save;
		m_affiche = new AfficheVO ();
	}

    public bool HasAnyAnnouncement()
    {
        return m_affiche != null;
    }

    /// <summary>
    /// 是否有新公告
    /// </summary>
    /// <returns><c>true</c>, if new announcement was hased, <c>false</c> otherwise.</returns>
    public bool HasNewAnnouncement()
    {
        return m_affiche != null && VerifyAnnouncement() && m_affiche.m_num > m_saveData.m_newstAnnoucementNum;
    }

    public bool VerifyAnnouncement()
	{
        if (m_affiche == null)
            return false;

        // A null language or version array accepts the affiche outright and skips both checks
        // below.
        if (m_affiche.m_language == null)
            return true;

        if (m_affiche.m_version == null)
            return true;

        // versions or language is empty, fk those column!!! shit!
        if (m_affiche.m_language.Length > 0 && !string.IsNullOrEmpty(m_affiche.m_language[0]))
        {
            // An empty array or a blank first entry means no restriction. Otherwise the current
            // language, then the exact Application.version string, must be listed.
            var l = new List<string>(m_affiche.m_language);
            if (!l.Contains(Localization.language))
                return false;
        }

        if (m_affiche.m_version.Length > 0 && !string.IsNullOrEmpty(m_affiche.m_version[0]))
        {
           	string appVersion = Application.version;
            var v = new List<string>(m_affiche.m_version);
            if (!v.Contains(appVersion))
                return false;
        }

           return true;
	}

    /// <summary>
    /// 设置公告已看过
    /// </summary>
    public void ConfirmAnnouncement()
    {
        // Only a higher number counts, so confirming the same affiche twice sends nothing the
        // second time. Rewards go out with the 07-02 notification only on that first confirmation.
        if (m_saveData.m_newstAnnoucementNum < m_affiche.m_num)
        {
            m_saveData.m_newstAnnoucementNum = m_affiche.m_num;

            // 做过一次公告留底
            if (m_affiche.m_rewards != null)
                SendNotification ("07-02", m_affiche.m_rewards, "Billboard");

            SendNotification("10-20");
        }
    }

    public bool HasReward()
    {
        return m_affiche.m_rewards != null && m_affiche.m_rewards.Length > 0;
    }

    /// <summary>
    /// 可以领取公告奖励
    /// </summary>
    public bool CanFetchReward()
    {
        // True only before confirmation, since ConfirmAnnouncement raises the saved number to
        // m_num.
        return HasReward () && m_saveData.m_newstAnnoucementNum < m_affiche.m_num;
    }

    //仅限登陆时作为唯一公告源初始化
    public void UpdateAnnounce(RemoteConfig rc)
    {
        // Uses the same blank-first-entry rule as VerifyAnnouncement. On rejection the previous
        // affiche stays.
        if (rc.m_announceLanguage.Count > 0 && !string.IsNullOrEmpty(rc.m_announceLanguage[0]))
        {
            if (!rc.m_announceLanguage.Contains(Localization.language))
                return;
        }
        
        string appVersion = Application.version;

        if (rc.m_announceVersion.Count > 0 && !string.IsNullOrEmpty(rc.m_announceVersion[0]))
        {
            if (!rc.m_announceVersion.Contains(appVersion))
            {
                return;
            }
        }

        m_affiche = new AfficheVO();
        m_affiche.m_num = rc.m_announceNum;
        m_affiche.m_imageUrl = rc.m_annouceImageUrl;
        if (rc.m_announceReward != null && rc.m_announceReward.Count > 0)
        {
            // An empty reward list is stored as null, which HasReward reads as no reward.
            m_affiche.m_rewards = rc.m_announceReward.ToArray();
        }
        else
            m_affiche.m_rewards = null;

        m_affiche.m_time = rc.m_announceTime;
        m_text = rc.m_announceText;
        m_affiche.m_text = m_text.ContainsKey(Localization.language) ? m_text[Localization.language] : m_text["PRC"];
        m_affiche.m_language = rc.m_announceLanguage.ToArray();
        m_affiche.m_version = rc.m_announceVersion.ToArray();
        SendNotification("10-20");
    }
}
