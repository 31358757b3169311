/// <summary>
/// Data record for one mission outcome: title, type and success codes, city IDs, m_ms city, car,
/// doctor-count and mission levels, a weight, int availability and photo-wall flags, and display
/// assets.
/// </summary>
public class EastMissionResultVO
{
    public int m_id;
    public LabelString m_title;
    public int m_resultType;
    public int m_resultSuccess;
    public int[] m_missionCity;
    public int m_msCityLevel;
    public int m_msCarLevel;
    public int m_msDoctorCount;
    public int m_msMissionLevel;
    public int m_weight;
    public int m_available;
    public int m_onPhotoWall;
    public LabelString m_context;
    public string m_titleColor;
    public string m_icon;
    public string m_mainTexture;
}
