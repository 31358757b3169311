/*
 * Serializable record for one constellation: display name, tendency IDs, paired Min/Max base
 * values for popularity, intellect and strength, and an integer rare list.
 */
using System;

[Serializable]
public class ConstellationVO
{
    public string m_id;
    public LabelString m_displayName;
    public string[] m_tendencyList;
    public int m_basePopularityMin;
    public int m_basePopularityMax;
    public int m_baseIntellectMin;
    public int m_baseIntellectMax;
    public int m_baseStrengthMin;
    public int m_baseStrengthMax;
    public int[] m_rareList;
}
