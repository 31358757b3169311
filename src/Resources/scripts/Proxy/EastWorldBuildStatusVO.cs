using System;

// a road being built from a city, or the wait before the next one (m_cityID empty)
[Serializable]
public class EastWorldBuildStatusVO
{
    public string m_cityID;
    public double m_startTime;
}
