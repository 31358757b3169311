/// <summary>
/// Data record for one cure entry: index, sick ID, patient and cure paths, name and drop group.
/// </summary>
public class CureItemVO
{
    public int m_index;
    public string m_sickID;
    public string m_patientPath;
    public string m_curePath;
    public LabelString m_cureName;
    public string m_dropGroup;
}
