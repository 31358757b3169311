/// <summary>
/// Data record for one world mission: unlock and relock values, a city restriction, int arrays for
/// doctors, constellations, rewards, time and m_Pnum, ability and drop ID arrays, a VIP rate and
/// texts.
/// </summary>
public class EastWorldMissionVO
{
    public string m_ID;
    public string m_Note;
    public int m_Unlock;
    public int m_Relock;
    public string m_CityOnly;
    public int[] m_DoctorNum;
    public int[] m_Constellation;
    public string[] m_Ability;
    public int[] m_CoinReward;
    public int[] m_ButterReward;
    public string[] m_RandomDrop;
    public int[] m_TimeRequire;
    public int[] m_Pnum;
    public float m_VipRate;
    public LabelString m_Description;
    public LabelString m_Tips;
}
