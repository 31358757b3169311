/*
 * Holds one ad entry with an id, a time, a display time, a rate and a count.
 */
using System;

[Serializable]
public class SickAdVO
{
    public string m_sickId;
    public double m_time;
    public double m_displayTime;
    public float m_rate;
    public float m_count;

    /// <summary>
    /// m_rate is not set here, so it keeps the default 0.
    /// </summary>
    public SickAdVO()
    {
        m_sickId = string.Empty;
        m_time = 0;
        m_displayTime = 0;
        m_count = 0;
    }

    /// <summary>
    /// The display time starts equal to the given time, and the int count is stored in a float
    /// field.
    /// </summary>
    public SickAdVO(string sickId, double time,float rate, int count)
    {
        m_sickId = sickId;
        m_time = time;
        m_displayTime = time;
        m_rate = rate;
        m_count = count;
    }
}
