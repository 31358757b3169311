/// <summary>
/// Data record pairing an AI path name with a construction name and integer min and max times.
/// </summary>
public class AiPathVO
{
    public string m_AiPath;
    public string m_Construction;
    public int m_AiMaxTime;
    public int m_AiMinTime;
}
