/*
 * Serializable record for one training option: coin and gem costs, popularity, intellect and
 * strength gains, float failure and super-success probabilities, outcome texts, an initial flag
 * and an icon.
 */
using System;

[Serializable]
public class TrainingVO
{
    public string m_id;
    public LabelString m_displayName;
    public LabelString m_trainingString;
    public int m_costCoin;
    public int m_costGem;
    public int m_upgradePopularity;
    public int m_upgradeIntellect;
    public int m_upgradeStrength;
    public float m_probabilityFailure;
    public float m_probabilitySuperSuccess;
    public LabelString[] m_textSuccess;
    public LabelString[] m_textFailure;
    public LabelString[] m_textSuperSuccess;
    public bool m_initial;
    //图标
    public string m_icon;
}
