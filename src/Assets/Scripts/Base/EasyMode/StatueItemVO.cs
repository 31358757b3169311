/// <summary>
/// Data record for one statue level: name, description, avatar, level and max level, color ints, an
/// effect given by type, float parameter and text, a UI offset, unlock type and parameter, and
/// time, coin, Rp and material costs.
/// </summary>
public class StatueItemVO
{
    public string m_id;
    public LabelString m_StatueName;
    public LabelString m_StatueDesc;
    public string m_StatueAvatar;
    public int m_Level;
    public int m_MaxLevel;
    public int[] m_StatueColor;
    public LabelString m_EffectDesc;
    public string m_EffectType;
    public float m_EffectParam;
    public string m_UIOffset;
    public string m_UnlockType;
    public int m_UnlockParam;
    public int m_TimeCost;
    public int m_CoinCost;
    public int m_RpCost;
    public string m_Materials;
}
