/*
 * Keeps the player's progress for each achievement (a count, a level from 0 to 3 and per-level
 * reward flags) next to the static settings for each achievement (level thresholds, names,
 * descriptions and external IDs). Almost every query can be made by string id or by the
 * mission-type integer. Progress comes in through ProcessAchievement, which adds to the count and
 * then raises the level one step for each threshold crossed. Each step sends notification "24-01"
 * and marks the save data. GetReward and GetRewardL read the isRewarded flags to pick a diamond
 * amount, set the flags and send reward and event notifications. OnRegister starts with empty
 * lists, so settings must arrive through SetAchievementSettingInfo, and state through LoadSaveData
 * or InitAchievementStatus, before any lookup can match.
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Patterns;
using PureMVC.Interfaces;
using DG.Tweening;

/// <summary>
/// PureMVC proxy holding two lists that are paired by m_id and m_missionType.m_value. Getters scan
/// linearly and return the first match, while setters and adders change every matching entry.
/// </summary>
public class AchievementProxy : Proxy
{
    /// <summary>
    /// Player progress entries. After LoadSaveData this is the same list object as the save data's,
    /// so changes made here show up in what gets saved.
    /// </summary>
    protected List<AchievementVO> m_achievementState;
    /// <summary>
    /// Static settings per achievement. The level arrays (m_missionValue, m_displayNames,
    /// m_describes, m_gamecenterID, m_googleplayID) are read here with indices 0 to 2, one per
    /// level.
    /// </summary>
    protected List<AchievementSettingVO> m_achievementSettings;
    /// <summary>
    /// Registers under the name "proxy_achievement"; other proxies and commands retrieve it from
    /// the facade by that name.
    /// </summary>
    public AchievementProxy() 
        : base("proxy_achievement")
    {

    }

    /// <summary>
    /// Empty lists let lookups made before data arrives return their not-found values instead of
    /// throwing on a null list.
    /// </summary>
    public override void OnRegister()
    {
        m_achievementState = new List<AchievementVO>();
        m_achievementSettings = new List<AchievementSettingVO>();
    }

    public  void LoadSaveData(AllSaveData saveData)
    {
        // Keeps the save data's own list reference rather than copying it. If that list is null,
        // InitAchievementStatus later replaces it with a new list.
        m_achievementState = saveData.m_achievementStatus;
    }

    public void SetAchievementSettingInfo(List<AchievementSettingVO> achievementSettingList)
    {
        // Stores the caller's list as is. InitAchievementStatus depends on it to build default
        // state, so this must be called first.
        m_achievementSettings = achievementSettingList;
    }

    /// <summary>
    /// Returns the live list, so any change a caller makes to it changes this proxy's state.
    /// </summary>
    public List<AchievementVO> AchievevmentStatus
    {
        get
        {
            return m_achievementState;
        }
    }

    public List<AchievementSettingVO> AchievementSettings
    {
        get
        {
            return m_achievementSettings;
        }
    }

    /// <summary>
    /// Returns the first state entry whose mission type matches, or null when none does.
    /// </summary>
    public AchievementVO GetAchievementStatusInfo(int achievementType)
    {
        for (int i = 0; i < m_achievementState.Count; i++)
        {
            if (m_achievementState[i].m_missionType.m_value == achievementType)
            {
                return m_achievementState[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first state entry with this id, or null.
    /// </summary>
    public AchievementVO GetAchievementStatusInfo(string id)
    {
        for (int i = 0; i < m_achievementState.Count; ++i)
        {
            if (m_achievementState[i].m_id == id)
            {
                return m_achievementState[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first setting with this mission type, or null.
    /// </summary>
    public AchievementSettingVO GetAchievementSettingInfo(int achievementType)
    {
        for (int i = 0; i < m_achievementSettings.Count; ++i)
        {
            if (m_achievementSettings[i].m_missionType.m_value == achievementType)
            {
                return m_achievementSettings[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first setting with this id, or null.
    /// </summary>
    public AchievementSettingVO GetAchievementSettingInfo(string id)
    {
        for (int i = 0; i < m_achievementSettings.Count; i++)
        {
            if (m_achievementSettings[i].m_id == id)
            {
                return m_achievementSettings[i];
            }
        }
        return null;
    }
    

    /// <summary>
    /// Returns -1 when the type is not found, which keeps a missing entry apart from a real level
    /// 0.
    /// </summary>
    public int GetAchievementStatusLevel(int achievementType)
    {
        for (int i = 0; i < m_achievementState.Count; i++)
        {
            if (m_achievementState[i].m_missionType.m_value == achievementType)
            {
                return m_achievementState[i].level;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns -1 when the id is not found.
    /// </summary>
    public int GetAchievementStatusLevel(string id)
    {
        for (int i = 0; i < m_achievementState.Count; i++)
        {
            if (m_achievementState[i].m_id == id)
            {
                return m_achievementState[i].level;
            }
        }
        return -1;
    }

    /// <summary>
    /// Writes the level into every matching entry without any range check, so a caller can store
    /// values outside 0 to 3.
    /// </summary>
    public void SetAchievementStatusLevel(int achievementType, int level)
    {
        for (int i = 0; i < m_achievementState.Count; i++)
        {
            if (m_achievementState[i].m_missionType.m_value == achievementType)
            {
                m_achievementState[i].level = level;
            }
        }
    }

    /// <summary>
    /// Same as the type overload, matched by id; every matching entry is changed.
    /// </summary>
    public void SetAchievementStatusLevel(string id, int level)
    {
        for (int i = 0; i < m_achievementState.Count; i++)
        {
            if (m_achievementState[i].m_id == id)
            {
                m_achievementState[i].level = level;
            }
        }
    }

    /// <summary>
    /// Raises the level by one but never past 3, so calling it on a level-3 entry does nothing.
    /// </summary>
    public void AddAchievementStatusLevel(string id)
    {
        for (int i = 0; i < m_achievementState.Count; i++)
        {

            if (m_achievementState[i].m_id == id && m_achievementState[i].level < 3)
            {
                m_achievementState[i].level += 1;
            }
        }
    }

    /// <summary>
    /// Capped increment by mission type; every matching entry below 3 is raised.
    /// </summary>
    public void AddAchievementStatusLevel(int achievementType)
    {
        for (int i = 0; i < m_achievementState.Count; i++)
        {
            
            if (m_achievementState[i].m_missionType.m_value == achievementType &&
                m_achievementState[i].level < 3)
            {
                m_achievementState[i].level += 1;
            }
        }
    }

    /// <summary>
    /// Adds num to the count of every entry with this id. Nothing caps the result or rejects a
    /// negative num.
    /// </summary>
    public void AddAchievementStatusCountNum(string id,int num)
    {
        for (int i = 0; i < m_achievementState.Count; i++)
        {

            if (m_achievementState[i].m_id == id)
            {
                m_achievementState[i].countNum += num;
            }
        }
    }

    /// <summary>
    /// Adds num to the count of every entry with this mission type.
    /// </summary>
    public void AddAchievementStatusCountNum(int achievementType,int num)
    {
        for (int i = 0; i < m_achievementState.Count; i++)
        {
            if (m_achievementState[i].m_missionType.m_value == achievementType )
            {
                m_achievementState[i].countNum += num;
            }
        }
    }

    /// <summary>
    /// Maps an id to its mission type through the state list, returning -1 when there is no entry.
    /// </summary>
    public int GetAchievementType(string id)
    {
        for (int i = 0; i < m_achievementState.Count; ++i)
        {
            if (m_achievementState[i].m_id == id)
            {
                return m_achievementState[i].m_missionType.m_value;
            }
        }
        return -1;
    }

    /// <summary>
    /// Maps a mission type to its id through the state list, returning string.Empty when there is
    /// no entry.
    /// </summary>
    public string GetAchievementId(int type)
    {
        for (int i = 0; i < m_achievementState.Count; ++i)
        {
            if (m_achievementState[i].m_missionType.m_value == type)
            {
                return m_achievementState[i].m_id;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Levels are 1-based here: level n reads m_displayNames[n - 1]. Level 0 or below means nothing
    /// has been earned yet, so it returns an empty string.
    /// </summary>
    public string GetCurrentLevelAchievementName(string id,int level)
    {
        if (level <= 0)
        {
            return string.Empty;
        }
        for (int i = 0; i < m_achievementSettings.Count; i++)
        {
            if (m_achievementSettings[i].m_id == id)
            {
                // For example, level 2 reads m_displayNames[1].
                return m_achievementSettings[i].m_displayNames[level - 1].STRING;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Same lookup as the id overload, matched by mission type.
    /// </summary>
    public string GetCurrentLevelAchievementName(int achievementType,int level)
    {
        if (level <= 0)
        {
            return string.Empty;
        }
        for (int i = 0; i < m_achievementSettings.Count; i++)
        {
            if (m_achievementSettings[i].m_missionType.m_value == achievementType)
            {
                return m_achievementSettings[i].m_displayNames[level - 1].STRING;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Description of the level already reached, read 1-based from m_describes; empty for level 0
    /// or below.
    /// </summary>
    public string GetCurrentLevelAchievementDescription(string id, int level)
    {
        if (level <= 0)
        {
            return string.Empty;
        }
        for (int i = 0; i < m_achievementSettings.Count; i++)
        {
            if (m_achievementSettings[i].m_id == id)
            {
                return m_achievementSettings[i].m_describes[level - 1].STRING;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Same as the id overload, matched by mission type.
    /// </summary>
    public string GetCurrentLevelAchievementDescription(int achievementType, int level)
    {
        if (level <= 0)
        {
            return string.Empty;
        }
        for (int i = 0; i < m_achievementSettings.Count; i++)
        {
            if (m_achievementSettings[i].m_missionType.m_value == achievementType)
            {
                return m_achievementSettings[i].m_describes[level - 1].STRING;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Name of the level to be reached next. Levels 0 to 2 read index level, which is the entry for
    /// level + 1. Level 3 has no next level, so it reads index 2, the last level's own name. A
    /// negative level returns empty.
    /// </summary>
    public string GetNextLevelAchievementName(string id,int level)
    {
        if (level < 0)
        {
            return string.Empty;
        }
        if (level == 3)
        {
            for (int i = 0; i < m_achievementSettings.Count; i++)
            {
                if (m_achievementSettings[i].m_id == id)
                {
                    // At level 3, index level - 1 is 2, the top entry.
                    return m_achievementSettings[i].m_displayNames[level - 1].STRING;
                }
            }
            return string.Empty;
        }
        else
        {
            for (int i = 0; i < m_achievementSettings.Count; i++)
            {
                if (m_achievementSettings[i].m_id == id)
                {
                    // For example, level 0 reads index 0, the first level's name.
                    return m_achievementSettings[i].m_displayNames[level].STRING;
                }
            }
            return string.Empty;
        }    
    }
    /// <summary>
    /// Same as the id overload, matched by mission type.
    /// </summary>
    public string GetNextLevelAchievementName(int achievementType, int level)
    {
        if (level < 0)
        {
            return string.Empty;
        }
        if (level == 3)
        {
            for (int i = 0; i < m_achievementSettings.Count; i++)
            {
                if (m_achievementSettings[i].m_missionType.m_value == achievementType)
                {
                    return m_achievementSettings[i].m_displayNames[level - 1].STRING;
                }
            }
            return string.Empty;
        }
        else
        {
            for (int i = 0; i < m_achievementSettings.Count; i++)
            {
                if (m_achievementSettings[i].m_missionType.m_value == achievementType)
                {
                    return m_achievementSettings[i].m_displayNames[level].STRING;
                }
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Description of the next level, using the same index rule as GetNextLevelAchievementName:
    /// index level for 0 to 2, and index 2 at level 3.
    /// </summary>
    public string GetNextLevelAchievementDescription(string id, int level)
    {
        if (level < 0)
        {
            return string.Empty;
        }
        if (level == 3)
        {
            for (int i = 0; i < m_achievementSettings.Count; i++)
            {
                if (m_achievementSettings[i].m_id == id)
                {
                    return m_achievementSettings[i].m_describes[level - 1].STRING;
                }
            }
            return string.Empty;
        }
        else
        {
            for (int i = 0; i < m_achievementSettings.Count; i++)
            {
                if (m_achievementSettings[i].m_id == id)
                {
                    return m_achievementSettings[i].m_describes[level].STRING;
                }
            }
            return string.Empty;
        }
    }
    /// <summary>
    /// Same as the id overload, matched by mission type.
    /// </summary>
    public string GetNextLevelAchievementDescription(int achievementType, int level)
    {
        if (level < 0)
        {
            return string.Empty;
        }
        if (level == 3)
        {
            for (int i = 0; i < m_achievementSettings.Count; i++)
            {
                if (m_achievementSettings[i].m_missionType.m_value == achievementType)
                {
                    return m_achievementSettings[i].m_describes[level - 1].STRING;
                }
            }
            return string.Empty;
        }
        else
        {
            for (int i = 0; i < m_achievementSettings.Count; i++)
            {
                if (m_achievementSettings[i].m_missionType.m_value == achievementType)
                {
                    return m_achievementSettings[i].m_describes[level ].STRING;
                }
            }
            return string.Empty;
        }


    }

    /// <summary>
    /// Returns true when the entry's count has reached the threshold for its next level. An unknown
    /// id keeps level 0 and count 0. For example, with m_missionValue {5, 20, 50}, level 1 and
    /// count 22, the threshold is 20, so it returns true.
    /// </summary>
    public bool CheckIfCanGetAchievement(string id)
    {
        int num = 0; int level = 0;
        for (int i = 0; i < m_achievementState.Count; i++)
        {
            if (m_achievementState[i].m_id == id)
            {
                level = m_achievementState[i].level;
                num = m_achievementState[i].countNum;
                break;
            }
        }
        // A negative threshold means the level is outside 0 to 3 or there is no setting, and
        // either case counts as not reachable.
        int nextLimitNum = GetAchievementNextLimitValue(id,level);
        if (nextLimitNum < 0)
        {
            return false;
        }
        // The level-3 test is needed because GetAchievementNextLimitValue returns the top
        // threshold at level 3, which a finished count would still meet. Without it,
        // ProcessAchievement would keep reporting a level-up.
        if (num >= nextLimitNum && GetAchievementStatusLevel(id) != 3)
        {
            return  true;
        }
        return false ;
    }

    /// <summary>
    /// Same check keyed by mission type; ProcessAchievement's int overload relies on it.
    /// </summary>
    public bool CheckIfCanGetAchievement(int achievementType)
    {      
        int num = 0;int level =0;
        for (int i = 0; i < m_achievementState.Count; i++)
        {
            if (m_achievementState[i].m_missionType.m_value == achievementType)
            {
                level = m_achievementState[i].level;
                num = m_achievementState[i].countNum;
                break;
            }
        }
        int nextLimitNum = GetAchievementNextLimitValue(achievementType,level);
        if (nextLimitNum <0)
        {
            return false;
        }
        if (num >= nextLimitNum && GetAchievementStatusLevel(achievementType)!= 3)
        {
            return  true;
        }
        return false ;
    }

    /// <summary>
    /// For levels 0 to 2, returns m_missionValue[level], the count needed to reach level + 1. At
    /// level 3 it returns the top threshold. It returns -1 for a level outside 0 to 3 or an unknown
    /// id.
    /// </summary>
    public int GetAchievementNextLimitValue(string id, int level)
    {
        if(level < 0 || level >3)
        {
            return -1;
        }
        for (int i = 0; i < m_achievementSettings.Count; i++)
        {
            if (m_achievementSettings[i].m_id == id)
            {
                if (level == 3)
                {
                    return m_achievementSettings[i].m_missionValue[level-1];
                }
                else
                {
                    return m_achievementSettings[i].m_missionValue[level];

                }

            }
        }
        return -1;
    }

    /// <summary>
    /// Same as the id overload, matched by mission type.
    /// </summary>
    public int GetAchievementNextLimitValue(int achievementType,int level)
    {
        if (level < 0 || level > 3)
        {
            return -1;
        }
        for (int i = 0; i < m_achievementSettings.Count; i++)
        {
            if (m_achievementSettings[i].m_missionType.m_value == achievementType)
            {
                if (level == 3)
                {
                    return m_achievementSettings[i].m_missionValue[level - 1];
                }
                else
                {
                    return m_achievementSettings[i].m_missionValue[level];

                }
                
            }
        }
        return -1;
    }

    /// <summary>
    /// Current count for the id, or -1 when there is no state entry.
    /// </summary>
    public int GetAchievementCurrentValue(string id)
    {
        for (int i = 0; i < m_achievementState.Count; i++)
        {
            if (m_achievementState[i].m_id == id)
            {
                return m_achievementState[i].countNum;
                
            }
        }
        return -1;
    }
    /// <summary>
    /// Current count for the mission type, or -1 when there is no entry.
    /// </summary>
    public int GetAchievementCurrentValue(int achievementType)
    {
        for (int i = 0; i < m_achievementState.Count; i++)
        {
            if (m_achievementState[i].m_missionType.m_value == achievementType)
            {
                return m_achievementState[i].countNum;

            }
        }
        return -1;
    }
    /// <summary>
    /// Threshold already passed at this level: 0 for level 0, otherwise m_missionValue[level - 1].
    /// Paired with GetAchievementNextLimitValue it gives the current level's count range; with {5,
    /// 20, 50} at level 1, this returns 5 and that returns 20.
    /// </summary>
    public int GetAchievementPreviousLimitValue(string id,int level)
    {
        if (level < 0 || level > 3)
        {
            return -1;
        }
        if (level == 0)
        {
            return 0;
        }
        for (int i = 0; i < m_achievementSettings.Count; i++)
        {
            if (m_achievementSettings[i].m_id == id)
            {
                return m_achievementSettings[i].m_missionValue[level-1];
                
            }
        }
        return -1;
    }

    /// <summary>
    /// Same as the id overload, matched by mission type.
    /// </summary>
    public int GetAchievementPreviousLimitValue(int achievementType,int level)
    {
        if (level < 0 || level > 3)
        {
            return -1;
        }
        if (level == 0)
        {
            return 0;
        }
        for (int i = 0; i < m_achievementSettings.Count; i++)
        {
            if (m_achievementSettings[i].m_missionType.m_value == achievementType)
            {
                return m_achievementSettings[i].m_missionValue[level - 1];

            }
        }
        return -1;
    }

    /// <summary>
    /// Returns true when the entry has reached at least level 1 and the flag for its current level
    /// is unset. Only that one flag is checked, so an unclaimed lower level on its own does not
    /// make this return true. A missing entry or level 0 gives false.
    /// </summary>
    public bool CheckIfCanGetReward(int type)
    {
        for (int i = 0; i < m_achievementState.Count; i++)
        {
            if (m_achievementState[i].m_missionType.m_value == type)
            {
                int level = m_achievementState[i].level;
                if (level == 0)
                {
                    return false;
                }
                if(!m_achievementState[i].isRewarded[level - 1])
                {
                    return true;
                }
                return false;
            }

        }
        
        return false;
    }

    /// <summary>
    /// Gives the lowest level whose reward is unclaimed, or -1 for level 0, a missing entry, or no
    /// unclaimed flag. Level 1 returns 1 without reading its flag. At level 2, flags [t, f] give 2,
    /// [f, any] give 1 and [t, t] give -1. At level 3, flags [t, t, f] give 3, [f, any, any] give 1
    /// and [t, f, any] give 2.
    /// </summary>
    public int GetCurrentRewardTrueLevel(int type)
    {
        for (int i = 0; i < m_achievementState.Count; i++)
        {
            if (m_achievementState[i].m_missionType.m_value == type)
            {
                int level = m_achievementState[i].level;
                if (level == 0)
                {
                    return  -1;
                }
                else if (level == 1)
                {
                    return 1;
                }
                else if (level == 2)
                {
                    // isRewarded is indexed from 0, so at level 2 the index level - 2 is the flag
                    // for level 1 and level - 1 is the flag for level 2.
                    if(m_achievementState[i].isRewarded[level - 2] && !m_achievementState[i].isRewarded[level - 1])
                    {
                        return 2;
                    }
                    else if(!m_achievementState[i].isRewarded[level - 2])
                    {
                        return 1;
                    }
                }
                else if(level == 3)
                {
                    if(!m_achievementState[i].isRewarded[level - 1] && m_achievementState[i].isRewarded[level - 2] && m_achievementState[i].isRewarded[level-3])
                    {
                        return 3;
                    }
                    else if(!m_achievementState[i].isRewarded[level-3])
                    {
                        return 1;
                    }
                    else if (!m_achievementState[i].isRewarded[level - 2])
                    {
                        return 2;
                    }
                }
                // Any flag combination not matched above leaves the loop and ends at -1.
                break;
            }
        }
        return -1;
    }

    /// <summary>
    /// Diamond amount for GetReward. Levels are worth 1, 3 and 5, and the result sums the unclaimed
    /// levels up to the current one. At level 2, [f, f] gives 1 + 3 = 4; at level 3, [t, f, any]
    /// gives 3 + 5 = 8. When nothing below is unclaimed, it gives the next level's amount (level 1
    /// claimed gives 3). Level 0 and unmatched combinations give 1.
    /// </summary>
    public int CaculateRewareGemNum(int type)
    {
        for (int i = 0; i < m_achievementState.Count; i++)
        {
            if (m_achievementState[i].m_missionType.m_value == type)
            {
                int level = m_achievementState[i].level;
                if (level == 0)
                {
                    return 1;
                }
                else if (level == 1)
                {
                    // At level 1 with the flag unset the amount is 1; with it set the result is 3,
                    // the second level's amount.
                    if (!m_achievementState[i].isRewarded[level - 1])
                    {
                        return 1;
                    }
                    else
                    {
                        return 3;
                    }
                }
                else if (level == 2)
                {
                    if(m_achievementState[i].isRewarded[level - 2] && !m_achievementState[i].isRewarded[level - 1])
                    {
                        return 3;
                    }
                    else if(!m_achievementState[i].isRewarded[level - 2] && !m_achievementState[i].isRewarded[level - 1])
                    {
                        return 4;
                    }
                    else if (m_achievementState[i].isRewarded[level - 2] && m_achievementState[i].isRewarded[level - 1])
                    {
                        return 5;
                    }
                }
                else if(level == 3)
                {
                    // The three level-3 cases are: only the top level unclaimed gives 5, the first
                    // two unclaimed gives 9 (1 + 3 + 5), and only the first claimed gives 8.
                    if(!m_achievementState[i].isRewarded[level - 1] && m_achievementState[i].isRewarded[level - 2] && m_achievementState[i].isRewarded[level-3])
                    {
                        return 5;
                    }
                    else if(!m_achievementState[i].isRewarded[level - 3] && !m_achievementState[i].isRewarded[level - 2])
                    {
                        return 9;
                    }
                    else if (m_achievementState[i].isRewarded[level - 3] && !m_achievementState[i].isRewarded[level - 2])
                    {
                        return 8;
                    }
                }
                break;
            }
        }
        return 1;
    }

    /// <summary>
    /// Amount for claiming a single level, used by GetRewardL. The lowest unset flag index maps as
    /// 0 to 1, 1 to 3 and 2 to 5. When every flag is set the entry's own level is used, and level 3
    /// gives 5.
    /// </summary>
    public int CaculateRewareGemNumL(int type)
    {
        for (int i = 0; i < m_achievementState.Count; i++)
        {
            if (m_achievementState[i].m_missionType.m_value == type)
            {
                int level = m_achievementState[i].level; int temp = level;
                // Finds the lowest unclaimed flag. If none is unset, temp keeps the entry's level.
                for (int j = 0; j < m_achievementState[i].isRewarded.Length; j++)
                {
                    if (!m_achievementState[i].isRewarded[j])
                    {
                        temp = j; break;
                    }
                }
                level = temp;
                if (level == 0)
                {
                    return 1;
                }
                else if (level == 1)
                {
                    return 3;
                }
                else if (level == 2)
                {
                    return 5;
                }
                else if (level == 3)
                {
                    return 5;
                }
                break;
            }
        }
        return 1;
    }

    /// <summary>
    /// Claims every unclaimed level up to the entry's current one in a single grant. It stops at
    /// the first entry with a matching type.
    /// </summary>
    public void GetReward(int type)
    {
        for (int i = 0; i < m_achievementState.Count; i++)
        {
            if (m_achievementState[i].m_missionType.m_value == type)
            {
                int level = m_achievementState[i].level;
                // At level 0 no branch runs, so num stays 0 and no flag changes, but both
                // notifications below are still sent with a count of 0.
                int num = 0;
                if (level == 1)
                {
                    // The amount has to be computed before any flag is set, because
                    // CaculateRewareGemNum reads these same flags. Swapping the order would change
                    // the amount granted.
                    num = CaculateRewareGemNum(type);
                    m_achievementState[i].isRewarded[level - 1] = true;
                }
                else if (level == 2)
                {
                    num = CaculateRewareGemNum(type);
                    // With both flags unset, both are set to match the 1 + 3 amount; with only the
                    // second unset, just that one is set.
                    if (!m_achievementState[i].isRewarded[level - 2] && !m_achievementState[i].isRewarded[level - 1])
                    {
                        m_achievementState[i].isRewarded[level - 2] = true;
                        m_achievementState[i].isRewarded[level - 1] = true;
                    }
                    else if (!m_achievementState[i].isRewarded[level - 1])
                    {
                        m_achievementState[i].isRewarded[level - 1] = true;
                    }
                }
                else if(level == 3)
                {
                    num = CaculateRewareGemNum(type);
                    // The order of these tests matters. All three unset is checked before two
                    // unset, which is checked before one unset, so each case sets exactly the
                    // flags its amount covered.
                    if (!m_achievementState[i].isRewarded[level - 1] && !m_achievementState[i].isRewarded[level - 2] && !m_achievementState[i].isRewarded[level - 3])
                    {
                        m_achievementState[i].isRewarded[level - 1]  = true;
                        m_achievementState[i].isRewarded[level - 2]  = true;
                        m_achievementState[i].isRewarded[level - 3]  = true;
                    }
                    else if(!m_achievementState[i].isRewarded[level - 1] && !m_achievementState[i].isRewarded[level - 2])
                    {
                        m_achievementState[i].isRewarded[level - 2]  = true;
                        m_achievementState[i].isRewarded[level - 1]  = true;
                    }
                    else if(!m_achievementState[i].isRewarded[level - 1])
                    {
                        m_achievementState[i].isRewarded[level - 1] = true;
                    }
                }
                // Builds a single diamond reward holding the computed count.
                RewardVO rewardVo = new RewardVO();
                rewardVo.m_rewardType = RewardType.E_DIAMOND;
                rewardVo.m_count = num;
                // Sends "07-02" with a one-element reward array and the type string "Achievement".
                SendNotification("07-02", new RewardVO[] { rewardVo },"Achievement");
                // Sends "17-01" with an EventsInfo whose payload is the mission type and amount
                // joined by an underscore; type 4 with 3 diamonds gives "4_3".
                SendNotification("17-01", new EventsInfo("AchievementFetchReward", type.ToString() + "_" + num.ToString()));
                break;
            }

        }

    }

    /// <summary>
    /// Claims only the lowest unclaimed level, one per call, unlike GetReward which claims them all
    /// at once. The amount comes from CaculateRewareGemNumL, which finds the same index by the same
    /// scan.
    /// </summary>
    public void GetRewardL(int type)
    {
        for (int i = 0; i < m_achievementState.Count; i++)
        {
            if (m_achievementState[i].m_missionType.m_value == type)
            {
                int level = m_achievementState[i].level; int temp = level;
                for (int j = 0; j < m_achievementState[i].isRewarded.Length; j++)
                {
                    if (!m_achievementState[i].isRewarded[j])
                    {
                        temp = j; break;
                    }
                }
                level = temp;
                int num = 0;
                // Computed before the flag is set, because CaculateRewareGemNumL scans these
                // flags.
                num = CaculateRewareGemNumL(type);
                // Sets the flag at the lowest unclaimed index found above.
                m_achievementState[i].isRewarded[level] = true;

                RewardVO rewardVo = new RewardVO();
                rewardVo.m_rewardType = RewardType.E_DIAMOND;
                rewardVo.m_count = num;
                SendNotification("07-02", new RewardVO[] { rewardVo },"Achievement");
                SendNotification("17-01", new EventsInfo("AchievementFetchReward", type.ToString() + "_" + num.ToString()));
                break;
            }

        }
    }


    /// <summary>
    /// Adds num to the count, then checks up to three times whether the next threshold is met,
    /// raising the level one step each time, because one large addition can cross several
    /// thresholds. With {5, 20, 50}, level 0, count 0 and num 25, two steps reach level 2 and two
    /// "24-01" notifications are sent. Nothing is saved here.
    /// </summary>
    public void ProcessAchievement(string id,int num)
    {
        // Retrieved from the facade for its m_allSavedata; a missing "proxy_save_data"
        // registration would make the flag write below throw.
        var saveDataProxy = Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy;
        AddAchievementStatusCountNum(id, num);
        for (int i = 0; i < 3; i++)
        {
            if (CheckIfCanGetAchievement(id))
            {
                AddAchievementStatusLevel(id);
                SendNotification("24-01", GetAchievementType(id));
                // Flags the save data so a new achievement can be noticed later; the value is only
                // written to memory here.
                saveDataProxy.m_allSavedata.m_newAchievement = true;
            }
        }
    }
    /// <summary>
    /// Same as the id overload, but each level step also unlocks the matching platform achievement
    /// through GameServiceMgr.
    /// </summary>
    public void ProcessAchievement(int achievementType, int num)
    {
        var saveDataProxy = Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy;
        AddAchievementStatusCountNum(achievementType, num);
        for (int i = 0; i < 3; i++)
        {
            if (CheckIfCanGetAchievement(achievementType))
            {
                AddAchievementStatusLevel(achievementType);
                SendNotification("24-01", achievementType);
                saveDataProxy.m_allSavedata.m_newAchievement = true;

                // Read after the increment, so this is the level just reached.
                int level = GetAchievementStatusLevel(achievementType);
                
                // For a newly reached level 1, GetPlayServiceAchievementId returns
                // m_googleplayID[0]. An empty ID skips the unlock.
                string googleplayId = GetPlayServiceAchievementId(achievementType, level);
                if(!string.IsNullOrEmpty(googleplayId))
                {
                    GameServiceMgr.Instance.UnlockAchievement(googleplayId);
                }
            }
        }
    }

    /// <summary>
    /// Maps the level to an m_gamecenterID entry: level 0 and 1 read index 0 and 1, level 2 reads
    /// index 2, and level 3 reads index 2. For levels 0 to 2 that is the next level's entry. Other
    /// levels, or an unknown id, give empty.
    /// </summary>
    public string GetAchievementIdOfGC(string id,int level)
    {
        for (int i = 0; i < m_achievementSettings.Count; i++)
        {
            if (m_achievementSettings[i].m_id == id)
            {
                if (level == 0)
                {
                    return m_achievementSettings[i].m_gamecenterID[0];

                }
                else if (level > 0 && level < 3 )
                {
                    return m_achievementSettings[i].m_gamecenterID[level];
                }
                else if (level == 3 )
                {
                    return m_achievementSettings[i].m_gamecenterID[level - 1];
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Same mapping as the id overload, matched by mission type.
    /// </summary>
    public string GetAchievementIdOfGC(int achievementType,int level)
    {
        for (int i = 0; i < m_achievementSettings.Count; i++)
        {
            if (m_achievementSettings[i].m_missionType.m_value == achievementType)
            {
                if (level == 0)
                {
                    return m_achievementSettings[i].m_gamecenterID[0];

                }
                else if (level > 0 && level < 3)
                {
                    return m_achievementSettings[i].m_gamecenterID[level];
                }
                else if (level == 3)
                {
                    return m_achievementSettings[i].m_gamecenterID[level-1];
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        return string.Empty;
    }
    /// <summary>
    /// Walks the settings list rather than the state list and returns true at the first mission
    /// type with a claimable reward, as judged by CheckIfCanGetReward.
    /// </summary>
    public bool CheckIfCanGetGem()
    {
        for (int i =0; i< AchievementSettings.Count; i++)
        {
            if (CheckIfCanGetReward(AchievementSettings[i].m_missionType.m_value))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Builds default state only when the list is null or empty. It adds one entry per setting with
    /// count 0, level 0 and the setting's id and mission type. A non-empty list is left untouched,
    /// so settings added after the first build get no entry from this method.
    /// </summary>
    public void InitAchievementStatus()
    {
        if (m_achievementState == null || m_achievementState.Count == 0)
        {
            if (m_achievementState == null)
            {
                m_achievementState = new List<AchievementVO>();
            }
            // With no settings loaded yet, this adds nothing and the state stays empty.
            for (int i = 0; i < m_achievementSettings.Count; i++)
            {
                AchievementVO _achievementVo = new AchievementVO();

                _achievementVo.countNum = 0;
                _achievementVo.level = 0;
                _achievementVo.m_id = m_achievementSettings[i].m_id;
                _achievementVo.m_missionType = m_achievementSettings[i].m_missionType;
                
                m_achievementState.Add(_achievementVo);
            }
        }
        
    }

    /// <summary>
    /// Recomputes the story-node achievement from scratch. It resets level and count, then replays
    /// the total number of unlocked story nodes through ProcessAchievement. Reward flags are not
    /// reset. Every level reached again sends "24-01" and requests a platform unlock again.
    /// </summary>
    public void FixStroyNodeAchievement()
    {
        TimelineProxy timelineProxy = Facade.RetrieveProxy("proxy_timeline") as TimelineProxy;
        for (int i = 0; i < m_achievementState.Count; i++)
        {
            if (m_achievementState[i].m_missionType.m_value == (int)MissionType.UNLOCK_STORY_NODE)
            {
                m_achievementState[i].level = 0;
                m_achievementState[i].countNum = 0;
                int num = timelineProxy.UNLOCKED_STORY_NODE.Count;
                ProcessAchievement((int)MissionType.UNLOCK_STORY_NODE, num);
            }
        }
    }
    /// <summary>
    /// Catches up counts that other proxies track. For each supported mission type it computes the
    /// current total and, when that exceeds the stored count, passes only the difference to
    /// ProcessAchievement, so the count ends equal to the total. A lower total leaves the count
    /// unchanged.
    /// </summary>
    public void CheckAchievementData()
    {
        DoctorProxy doctorProxy = Facade.RetrieveProxy("proxy_doctor") as DoctorProxy;
        TimelineProxy timelineProxy = Facade.RetrieveProxy("proxy_timeline") as TimelineProxy;
        SickroomProxy sickroomProxy = Facade.RetrieveProxy("proxy_sickroom") as SickroomProxy;
        SaveDataProxy saveDataProxy = Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy;
        for (int i = 0; i < m_achievementState.Count; i++)
        {
            
            int num = 0;
            if (m_achievementState[i].m_missionType.m_value == (int)MissionType.HIRE_NEW_DOCTOR)
            {
                num = doctorProxy.HIRED_DOCTORS.Count;
                // For example, 7 hired doctors against a stored count of 4 adds 3.
                if (num  > m_achievementState[i].countNum)
                {
                     ProcessAchievement((int)MissionType.HIRE_NEW_DOCTOR, num - m_achievementState[i].countNum);
                }
            }
            else if (m_achievementState[i].m_missionType.m_value == (int)MissionType.LV3_DOCTOR_NUM)
            {
                num = doctorProxy.ORANGE_DOCTORS_COUNT;
                if (num  > m_achievementState[i].countNum)
                {
                    ProcessAchievement((int)MissionType.LV3_DOCTOR_NUM, num - m_achievementState[i].countNum);
                }
            }
            else if (m_achievementState[i].m_missionType.m_value == (int)MissionType.LV4_DOCTORE_NUM)
            {
                num = doctorProxy.PURPLE_DOCTORS_COUNT;
                if (num  > m_achievementState[i].countNum)
                {
                    ProcessAchievement((int)MissionType.LV4_DOCTORE_NUM, num - m_achievementState[i].countNum);
                }
            }
            else if (m_achievementState[i].m_missionType.m_value == (int)MissionType.UNLOCK_STORY_NODE)
            {
                num = timelineProxy.UNLOCKED_STORY_NODE.Count;
                if (num  > m_achievementState[i].countNum)
                {
                    ProcessAchievement((int)MissionType.UNLOCK_STORY_NODE, num - m_achievementState[i].countNum);
                }
            }
            else if (m_achievementState[i].m_missionType.m_value == (int)MissionType.SICKROOM_DIAMOND_USER)
            {
                num = 0;
                // Counts sickrooms whose m_foundVIP is set.
                foreach (SickroomStatusVO _sickroom in sickroomProxy.SICKROOM_STATUS_LIST)
                {
                    if (_sickroom.m_foundVIP)
                    {
                        num++;
                    }
                }
                if (num > m_achievementState[i].countNum)
                {
                    ProcessAchievement((int)MissionType.SICKROOM_DIAMOND_USER, num - m_achievementState[i].countNum);
                }
            }
            else if (m_achievementState[i].m_missionType.m_value == (int)MissionType.SICKROOM_RESEARCH)
            {
                num = 0;
                // Counts every sickroom whose status is not DONT_UNLOCK.
                foreach (SickroomStatusVO _sickroom in sickroomProxy.SICKROOM_STATUS_LIST)
                {
                    if (_sickroom.m_status != SickroomStatusVO.DONT_UNLOCK)
                    {
                        num++;
                    }
                }
                if (num > m_achievementState[i].countNum)
                {
                    ProcessAchievement((int)MissionType.SICKROOM_RESEARCH, num - m_achievementState[i].countNum);
                }
            } 
            else if (m_achievementState[i].m_missionType.m_value == (int)MissionType.X_SICKROOM_3_STAR_NUM)
            {
                num = 0;
                // Counts unlocked sickrooms whose star rating from the sickroom proxy is exactly
                // 3.
                foreach (SickroomStatusVO _sickroom in sickroomProxy.SICKROOM_STATUS_LIST)
                {
                    if (_sickroom.m_status != SickroomStatusVO.DONT_UNLOCK)
                    {
                        if (sickroomProxy.GetSickroomStar(_sickroom.m_id) == 3)
                        {
                            num++;
                        }
                    }
                }
                if (num > m_achievementState[i].countNum)
                {
                    ProcessAchievement((int)MissionType.X_SICKROOM_3_STAR_NUM, num - m_achievementState[i].countNum);
                }
            }
            

        }
        // Saves once, after every entry has been brought up to date.
        saveDataProxy.Save();
    }

    /// <summary>
    /// Rebuilds level and count from scratch: each entry is reset to 0 and the full total is
    /// replayed through ProcessAchievement. Unlike CheckAchievementData, counts can go down here
    /// and nothing is saved. Reward flags are left as they are.
    /// </summary>
    public void CheckOldAchievement()
    {
        ProfileProxy profileProxy = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
        DoctorProxy doctorProxy = Facade.RetrieveProxy("proxy_doctor") as DoctorProxy;
        TimelineProxy timelineProxy = Facade.RetrieveProxy("proxy_timeline") as TimelineProxy;
        SickroomProxy sickroomProxy = Facade.RetrieveProxy("proxy_sickroom") as SickroomProxy;
        
        for (int i = 0; i < m_achievementState.Count; i++)
        {
            int num = 0;
            if (m_achievementState[i].m_missionType.m_value == (int)MissionType.OWNED_COIN)
            {
                m_achievementState[i].level = 0;
                m_achievementState[i].countNum = 0;
                // The profile's coin value is converted to int before it is used as the count.
                num =(int) profileProxy.PROFILE_VO.m_coin;
                ProcessAchievement((int)MissionType.OWNED_COIN, num);
            }
           
            else if (m_achievementState[i].m_missionType.m_value == (int)MissionType.OWNED_POINTS)
            {
                m_achievementState[i].level = 0;
                m_achievementState[i].countNum = 0;
                // Research points are converted to int in the same way.
                num = (int)profileProxy.PROFILE_VO.m_researchPoint;
                ProcessAchievement((int)MissionType.OWNED_POINTS, num);
            }
          
            else if (m_achievementState[i].m_missionType.m_value == (int)MissionType.HIRE_NEW_DOCTOR)
            {
                m_achievementState[i].level = 0;
                m_achievementState[i].countNum = 0;
                num = doctorProxy.HIRED_DOCTORS.Count;
                ProcessAchievement((int)MissionType.HIRE_NEW_DOCTOR, num);
            }
            else if (m_achievementState[i].m_missionType.m_value == (int)MissionType.LV3_DOCTOR_NUM)
            {
                m_achievementState[i].level = 0;
                m_achievementState[i].countNum = 0;
                num = doctorProxy.ORANGE_DOCTORS_COUNT;
                ProcessAchievement((int)MissionType.LV3_DOCTOR_NUM, num);
            }
            
            else if (m_achievementState[i].m_missionType.m_value == (int)MissionType.LV4_DOCTORE_NUM)
            {
                m_achievementState[i].level = 0;
                m_achievementState[i].countNum = 0;
                num = doctorProxy.PURPLE_DOCTORS_COUNT;
                ProcessAchievement((int)MissionType.LV4_DOCTORE_NUM, num);
            }
            else if (m_achievementState[i].m_missionType.m_value == (int)MissionType.UNLOCK_STORY_NODE)
            {
                m_achievementState[i].level = 0;
                m_achievementState[i].countNum = 0;
                num = timelineProxy.UNLOCKED_STORY_NODE.Count;
                ProcessAchievement((int)MissionType.UNLOCK_STORY_NODE, num);
            }
            
            else if (m_achievementState[i].m_missionType.m_value == (int)MissionType.SICKROOM_DIAMOND_USER)
            {
                m_achievementState[i].level = 0;
                m_achievementState[i].countNum = 0;
                num = 0;
                foreach (SickroomStatusVO _sickroom in sickroomProxy.SICKROOM_STATUS_LIST)
                {
                    if (_sickroom.m_foundVIP)
                    {
                        num++;
                    }
                }
                ProcessAchievement((int)MissionType.SICKROOM_DIAMOND_USER, num);
            }
           
            else if (m_achievementState[i].m_missionType.m_value == (int)MissionType.SICKROOM_RESEARCH)
            {
                m_achievementState[i].level = 0;
                m_achievementState[i].countNum = 0;
                num = 0;
                foreach (SickroomStatusVO _sickroom in sickroomProxy.SICKROOM_STATUS_LIST)
                {
                    if (_sickroom.m_status != SickroomStatusVO.DONT_UNLOCK)
                    {
                        num++;
                    }
                }
                ProcessAchievement((int)MissionType.SICKROOM_RESEARCH, num);
            }
            else if (m_achievementState[i].m_missionType.m_value == (int)MissionType.X_SICKROOM_3_STAR_NUM)
            {
                m_achievementState[i].level = 0;
                m_achievementState[i].countNum = 0;
                num = 0;
                foreach (SickroomStatusVO _sickroom in sickroomProxy.SICKROOM_STATUS_LIST)
                {
                    if (_sickroom.m_status != SickroomStatusVO.DONT_UNLOCK)
                    {
                        if (sickroomProxy.GetSickroomStar(_sickroom.m_id) == 3)
                        {
                            num++;
                        }
                    }
                }
                ProcessAchievement((int)MissionType.X_SICKROOM_3_STAR_NUM, num);
            }
            else if (m_achievementState[i].m_missionType.m_value == (int)MissionType.UNLOCK_3_EMPLOYEE)
            { }
            else
            {
                // The stored count is read before zeroing, so other mission types replay their own
                // count and get their level recomputed against the current thresholds.
                num = m_achievementState[i].countNum;
                m_achievementState[i].level = 0;
                m_achievementState[i].countNum = 0;
                ProcessAchievement(m_achievementState[i].m_missionType.m_value, num);
            }

        }
    }

    /// <summary>
    /// Calls ReportAchievementPecentToGC for levels 0, 1 and 2 of every state entry.
    /// </summary>
    public void SyncAchievementsToGC()
    {
        foreach(AchievementVO _achievement in m_achievementState)
        {
            for (int i = 0; i <3; ++i)
            {
                ReportAchievementPecentToGC(_achievement.m_missionType.m_value, i);
            }
        }
    }

    public void ReportAchievementPecentToGC(int achievementType,int level)
    {
    }

    /// <summary>
    /// Maps a level to an m_googleplayID entry: level 0 and level 1 both read index 0, level 2
    /// reads index 1 and level 3 reads index 2. For levels 1 to 3 that is the level's own entry,
    /// unlike GetAchievementIdOfGC. Other levels, or an unknown type, give empty.
    /// </summary>
    public string GetPlayServiceAchievementId(int achievementType, int level)
    {
        for (int i = 0; i < m_achievementSettings.Count; ++i)
        {
            if (m_achievementSettings[i].m_missionType.m_value == achievementType)
            {
                
                if (level == 0)
                {
                    return m_achievementSettings[i].m_googleplayID[0];

                }
                else if (level > 0 && level < 3)
                {
                    return m_achievementSettings[i].m_googleplayID[level - 1];
                }
                else if (level == 3)
                {
                    return m_achievementSettings[i].m_googleplayID[level - 1];
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        return string.Empty;
    }

}
