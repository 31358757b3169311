/*
 * Data record for one city: names and asset paths, AI paths, construction IDs with int arrays of
 * free probability, build time and coin and butter costs, run time, rewards and unlock
 * requirement.
 */
using System;

public class CityInfoVO
{
    public string m_ID;
    public LabelString m_Name;
    public string m_IconName;
    public string m_Path;
    public string[] m_AiPath;
    public int m_SickArea;
    public int m_RankNum;
    public string m_UnlockRequire;
    public string[] m_Construction;
    public int[] m_FreeProbability;
    public int[] m_ConstructTime;
    public int[] m_CoinCost;
    public int[] m_ButterCost;
    public int m_RunTime;
    public float m_RewardCoefficient;
    public int m_RunLowCoin;
    public int m_RunLowButter;
    public int m_RunMidCoin;
    public int m_RunMidButter;
    /// <summary>
    /// 紧急钻头
    /// </summary>
    public int m_Gem;
    /// <summary>
    /// System.String is the same type as string; the using System above lets this name resolve.
    /// </summary>
    public String m_Image;
}
