/*
 * Save-data record of the shop discount state; the constructor starts a new save with a 0.01
 * appear rate and inside the new-player special period.
 */
using System;

/// <summary>
/// 商店折扣状态（存档数据）
/// </summary>
[Serializable]
public class DiscountStatusVO
{
    public string m_curDiscountId;
    public int m_curDiscountIndex;
    public double m_discountAppearTime;
    public float m_appearRate;
    public bool m_isNew;

    // 新玩家前两天的限时折扣 s1、s2
    public bool m_inSpecialTime;
    public float m_specialPreAppearTime;
    public bool m_specialAppear1;
    public bool m_specialAppear2;

    public DiscountStatusVO()
    {
        m_appearRate = 0.01f;
        m_inSpecialTime = true;
    }
}
