/// <summary>
/// Data record for one plant: name, description, level, unlock type and parameter, time, coin and
/// Rp costs, a materials string, and thirteen avatar names kept as separate numbered fields rather
/// than an array, so a fourteenth stage needs a new field.
/// </summary>
public class PlantsVO
{
    public string m_id;
    public LabelString m_PlantsName;
    public LabelString m_PlantsDesc;
    public int m_BeaverLevel;
    public string m_UnlockType;
    public string m_UnlockParam;
    public int m_TimeCost;
    public int m_CoinCost;
    public int m_RpCost;
    public string m_Materials;
    public string m_PlantsAvatar1;
    public string m_PlantsAvatar2;
    public string m_PlantsAvatar3;
    public string m_PlantsAvatar4;
    public string m_PlantsAvatar5;
    public string m_PlantsAvatar6;
    public string m_PlantsAvatar7;
    public string m_PlantsAvatar8;
    public string m_PlantsAvatar9;
    public string m_PlantsAvatar10;
    public string m_PlantsAvatar11;
    public string m_PlantsAvatar12;
    public string m_PlantsAvatar13;
}
