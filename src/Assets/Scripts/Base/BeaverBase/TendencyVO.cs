/*
 * Serializable record for one tendency: display name, avatars, per-stat maturity and stationary
 * int arrays, intro texts, base prices and raw stat caps.
 */
using System;

[Serializable]
public class TendencyVO
{
    public string m_id;
    public LabelString m_displayName;
    public string[] m_avatars;
    public int[] m_popularityMaturity;
    public int[] m_popularitySlationary;
    public int[] m_intellectMaturity;
    public int[] m_intellectSlationary;
    public int[] m_strengthMaturity;
    public int[] m_strengthSlationary;
    public LabelString[] m_textIntroduce;
    public int[] m_basePrice;
    public int m_popularMax;
    public int m_intellectMax;
    public int m_strengthMax;

    //1.1.345_* 10*1.15=11.5上取整12
    public int PopularMax { get { return (int)Math.Ceiling(this.m_popularMax * 1.15f); } }
    public int IntellectMax { get { return (int)Math.Ceiling(this.m_intellectMax * 1.15f); } }
    public int StrengthMax { get { return (int)Math.Ceiling(this.m_strengthMax * 1.15f); } }

}
