/// <summary>
/// Plain data record with a name, counts for white, green, gold, orange and purple, tendency ID
/// lists for orange and purple, and clothing group IDs.
/// </summary>
public class DoctorCreaterVO
{
    public string m_id;
    public string m_name;
    public int m_whiteNumber;
    public int m_greenNumber;
    public int m_goldNumber;
    public int m_orangeNumber;
    public int m_purpleNumber;
    public string[] m_orangeTendencys;
    public string[] m_purpleTendencys;
    public string[] m_clothingGroups;
}
