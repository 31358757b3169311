/*
 * Holds the statue configuration and the player's saved build state for each statue. SetData must
 * run before LoadSaveData, because LoadSaveData pads the saved lists to the length of the
 * deduplicated statue list. The raw list has one row per statue per level. The deduplicated list
 * keeps one row per avatar, and its index is also the index into the saved level list. Lookups
 * find that index by avatar, read the saved level, then scan the raw rows for the row with the
 * same avatar and level. UpgradeStatue raises the stored level by one, up to the statue's maximum.
 */
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using HospitalMap;

public class StatueProxy : Proxy
{
    private List<StatueItemVO> m_rawStauteLis;
    public List<StatueItemVO> m_StatueLis;
    private List<StatueItemVO> m_PedestalLis;
    private List<PlantsVO> m_PlantsLis;

    private int m_numStatue;

    private EastStatuesBuildVO m_StatuesBuildData;          //当前Statue数据
    protected AllSaveData m_allSaveData;        //所有存档数据

    public StatueProxy() : base("proxy_statue") { }

    public void LoadSaveData(AllSaveData allSaveData)
    {
        m_allSaveData = allSaveData;

        if (allSaveData.m_eastStatuesBuildVO == null)
            allSaveData.m_eastStatuesBuildVO = new EastStatuesBuildVO();
        m_StatuesBuildData = allSaveData.m_eastStatuesBuildVO;

        // Uses the unlocked list's count as the saved length and appends one entry per missing
        // statue to each of the three lists. For example, with 3 saved and 5 statues, entries 3
        // and 4 get built false, unlocked true and level 0. Existing entries are left untouched.
        if (m_StatuesBuildData.m_listStatueUnlocked.Count < m_StatueLis.Count)
        {
            for (int i = m_StatuesBuildData.m_listStatueUnlocked.Count; i < m_StatueLis.Count; i++)
            {
                m_StatuesBuildData.m_listStatueBuilded.Add(false);
                m_StatuesBuildData.m_listStatueUnlocked.Add(true);
                m_StatuesBuildData.m_listStatueLevel.Add(0);
            }
        }
    }

    public void SetData(List<StatueItemVO> _statue, List<StatueItemVO> _pedestal, List<PlantsVO> _plants)
    {
        m_rawStauteLis = _statue;
        m_PedestalLis = _pedestal;
        m_PlantsLis = _plants;

        // Each row is compared only with the previous avatar, so rows of one avatar must be
        // adjacent. For example, avatars A,A,B,A yield A,B,A.
        m_StatueLis = new List<StatueItemVO>();
        string lastName = string.Empty;
        for (int i = 0; i < m_rawStauteLis.Count; i++)
        {
            if (m_rawStauteLis[i].m_StatueAvatar != lastName)
            {
                lastName = m_rawStauteLis[i].m_StatueAvatar;
                m_StatueLis.Add(m_rawStauteLis[i]);
            }
        }
    }

    public StatueItemVO GetCurStatueItemVOByID(string statueID)
    {
        for (int i = 0; i < m_StatueLis.Count; i++)
        {
            if (m_StatueLis[i].m_StatueAvatar == statueID)
            {
                // A saved level of 0 is read as 1, so an unbuilt statue yields its level-1 row.
                // The method returns null when the id or the level row is not found.
                int level = m_StatuesBuildData.m_listStatueLevel[i];
                if (level == 0)
                    level = 1;
                for (int j = 0; j < m_rawStauteLis.Count; j++)
                {
                    StatueItemVO data = m_rawStauteLis[j];
                    if (data.m_StatueAvatar == statueID && data.m_Level == level)
                        return data;
                }
            }
        }
        return null;
    }

    public StatueItemVO GetNextStatueItemVOByID(string statueID)
    {
        for (int i = 0; i < m_StatueLis.Count; i++)
        {
            if (m_StatueLis[i].m_StatueAvatar == statueID)
            {
                // At the maximum level the target is clamped to max-1, so the max-level row is
                // returned again. For example, with max 3: level 3 gives the level-3 row, and
                // level 0 gives the level-1 row.
                int level = m_StatuesBuildData.m_listStatueLevel[i];
                if (level == m_StatueLis[i].m_MaxLevel)
                    level = m_StatueLis[i].m_MaxLevel - 1;
                for (int j = 0; j < m_rawStauteLis.Count; j++)
                {
                    StatueItemVO data = m_rawStauteLis[j];
                    if (data.m_StatueAvatar == statueID && data.m_Level == (level + 1))
                        return data;
                }
            }
        }
        return null;
    }

    public bool IsStatueBuildUnlocked(string statueID)
    {
        for (int i = 0; i < m_StatueLis.Count; i++)
        {
            if (m_StatueLis[i].m_StatueAvatar == statueID)
                return m_StatuesBuildData.m_listStatueLevel[i] > 0;
        }
        // An id not found in the list counts as unlocked.
        return true;
    }

    public int GetStatueLevel(string statueID)
    {
        for (int i = 0; i < m_StatueLis.Count; i++)
        {
            if (m_StatueLis[i].m_StatueAvatar == statueID)
                return m_StatuesBuildData.m_listStatueLevel[i];
        }
        // -1 marks an id that is not in the list.
        return -1;
    }

    public Color GetStatueColor(string statueID)
    {
        int level = GetStatueLevel(statueID);
        // Level 0 or an unknown id gives black. A level with no matching row gives white.
        // Otherwise the first three color entries become RGB bytes with full alpha.
        if (level <= 0)
            return Color.black;

        StatueItemVO curVO = GetCurStatueItemVOByID(statueID);
        Color color = Color.white;
        if (curVO != null)
            color = new Color32((byte)curVO.m_StatueColor[0], (byte)curVO.m_StatueColor[1], (byte)curVO.m_StatueColor[2], 255);
        return color;
    }

    public bool UpgradeStatue(string statueID)
    {
        for (int i = 0; i < m_StatueLis.Count; i++)
        {
            if (m_StatueLis[i].m_StatueAvatar == statueID)
            {
                // Returns false at the maximum level or for an unknown id. Otherwise the saved
                // level grows by one.
                if (m_StatuesBuildData.m_listStatueLevel[i] >= m_StatueLis[i].m_MaxLevel)
                    return false;
                m_StatuesBuildData.m_listStatueLevel[i] = m_StatuesBuildData.m_listStatueLevel[i] + 1;
                return true;
            }
        }
        return false;
    }
}
