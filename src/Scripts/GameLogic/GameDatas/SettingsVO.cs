/*
 * Holds user settings: sound and music switches, one flag per push-notification kind, the ids of
 * scheduled notifications, ad options and the language. The constructor turns on every push kind
 * except m_pushFirstRoomOn. It sets the ad speed-up option to 1 and the language to "LANG_SYS",
 * and leaves m_adOn and m_adSpeedupOn at their default false.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SettingsVO
{
    public bool m_soundOn;
    public bool m_musicOn;
    public bool m_pushFirstRoomOn;
    public bool m_pushAllRoomOn;
    public bool m_pushAutoDoneOn;
    public bool m_pushBuildingDoneOn;
    public bool m_pushOldPeterAppearOn;
    public bool m_pushUpgradeDoneOn;
    public bool m_pushUrgencyMissionStartOn;
    public bool m_pushUrgencyMissionExpireOn;
    public bool m_pushEastWorld;
    /// <summary>
    /// Created empty; holds int notification ids.
    /// </summary>
    public List<int> m_notificationIds;

    public int m_adSpeedupOption;

    public string m_language;

    public bool m_adOn;


    public bool m_adSpeedupOn;


    public SettingsVO() 
    {
        m_soundOn	= true;
        m_musicOn	= true;
        m_pushAllRoomOn	= true;
        m_pushAutoDoneOn   = true;
        m_pushFirstRoomOn	= false;
        m_pushBuildingDoneOn	= true;
        m_pushOldPeterAppearOn	= true;
        m_pushUpgradeDoneOn	= true;
        m_pushUrgencyMissionStartOn  = true;
        m_pushUrgencyMissionExpireOn = true;
        m_pushEastWorld= true;
        m_notificationIds = new List<int>();
        m_adSpeedupOption = 1;
        m_language="LANG_SYS";
        
    }
}
