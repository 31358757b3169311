/*
 * Plain data holder with public fields and no methods, grouping device details, active dates,
 * event and currency tallies, and cheat and payment flags.
 */
using System.Collections.Generic;
using System;

public class AnalyticData
{
	public string m_deviceID;
	
    public List<string> m_activeDate = new List<string>();
    /// <summary>
    /// Two-level maps: the outer string key selects a bucket and the inner map holds int tallies by
    /// name; every collection starts empty, not null.
    /// </summary>
    public Dictionary<string, Dictionary<string, int>> m_eventByDate = new Dictionary<string, Dictionary<string, int>>();
	
    public Dictionary<string, Dictionary<string, int>> m_currencyByDate = new Dictionary<string, Dictionary<string, int>>();

	public int m_logCount;
	
    public Dictionary<string, int> m_eventCount = new Dictionary<string, int>();
    public Dictionary<string, int> m_currencyCount = new Dictionary<string, int>();
	public int m_useGemCount;
	
	public int m_timeZone = 8;
	
	public DateTime m_regiestDate;
	
	public bool  m_isCheat;

    public bool m_hasPay;

    public string m_deviceType = string.Empty;

    public string m_version;

    public string m_deviceModel = string.Empty;
};
