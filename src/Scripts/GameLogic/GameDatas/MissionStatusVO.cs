/*
 * Holds a player's saved mission progress: which mainline missions are finished, the current
 * mainline and urgency missions, the urgency-mission timers, and a per-mission status list for
 * each kind. The constructor gives a fresh player empty lists, zero times and null current ids.
 * The two reset methods clear the entries of one list in place and touch none of the other fields.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MissionStatusVO
{
    public int m_unlockedMissionCount;
    public List<string> m_finishedMainlineMission;
    public string m_curMainlineMission;
    public string m_curUrgencyMission;
    /// <summary>
    /// Start time of the active urgency mission; 0 until one is set, like m_nextUrgencyMissionTime
    /// below.
    /// </summary>
    public double m_curUrgencyMissionStartTime;
    public double m_nextUrgencyMissionTime;
    public string m_nextUrgencyMissionId;
    public List<SubMissionStatusVO> m_mainlineMissionStatus;
    public List<SubMissionStatusVO> m_urgencyMissionStatus;
    /// <summary>
    /// Starts as an empty string, while the other current-mission ids start null, so callers have
    /// to check for both.
    /// </summary>
    public string m_onlyMisson;


    public bool m_hasFoundMissionMapEntry;
    public int m_foundMissionEntryTimes;
    
    public double m_skipMissionCooldownTime;

    public MissionStatusVO()
    {
        m_unlockedMissionCount = 0;
        m_finishedMainlineMission = new List<string>();
        m_curMainlineMission = null;
        m_curUrgencyMission = null;
        m_curUrgencyMissionStartTime = 0;
        m_nextUrgencyMissionId = null;
        m_nextUrgencyMissionTime = 0;
        m_mainlineMissionStatus = new List<SubMissionStatusVO>();
        m_urgencyMissionStatus = new List<SubMissionStatusVO>();
        m_hasFoundMissionMapEntry = false;
        m_foundMissionEntryTimes = 0;
        m_onlyMisson = string.Empty;

        m_skipMissionCooldownTime = 0;
    }


    /// <summary>
    /// Calls Reset on every mainline SubMissionStatusVO but keeps them in the list;
    /// m_curMainlineMission and m_finishedMainlineMission are left as they are.
    /// </summary>
    public void ResetMainlineMission()
    {
        for(int i = 0; i < m_mainlineMissionStatus.Count; i ++)
        {
            m_mainlineMissionStatus[i].Reset();
        }
    }

    /// <summary>
    /// Same in-place reset for the urgency list; the urgency ids and times are not cleared here.
    /// </summary>
    public void ResetUrgencyMission()
    {
        for(int i = 0; i < m_urgencyMissionStatus.Count; i ++)
        {
            m_urgencyMissionStatus[i].Reset();
        }
    }
}
