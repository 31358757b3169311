/// <summary>
/// Data record for one home-visit mission: unlock area, lock value, arrays for doctors,
/// constellations, state values, coin and butter rewards, drop IDs and time, plus description and
/// tips.
/// </summary>
public class HomeVisitMissionsVO
{
    public string m_id;
    public int m_unlockArea;
    public int m_lock;
    public int[] m_doctorsPro;
    public int[] m_constellation;
    public string[] m_statesValue;
    public int[] m_coinReward;
    public int[] m_butterReward;
    public string[] m_itemDropID;
    public int[] m_timePro;
    public LabelString m_descriptions;
    public LabelString m_tips;

}
