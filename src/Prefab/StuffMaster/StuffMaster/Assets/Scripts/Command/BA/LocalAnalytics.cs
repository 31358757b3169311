/*
 * Keeps per-device event tallies in a JSON file under persistentDataPath. DATA loads the file
 * once, or starts fresh, and caches it. AddLocalEvent updates the totals and rewrites the whole
 * file on every call, and AnalyticData only logs a summary. Counts are kept overall and per local
 * date, and a nonzero event value is also summed as currency.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// Counts the analytics events on the device (AnalyticData, kept in persistentDataPath/LocalAnalytics.json).
public static class LocalAnalytics
{
	static AnalyticData m_data;

	static string FILE_PATH
	{
		get { return Application.persistentDataPath + "/LocalAnalytics.json"; }
	}

	static AnalyticData DATA
	{
		get
		{
			if (m_data == null)
			{
				m_data = File.Exists(FILE_PATH) ? JsonTool.Deserialize<AnalyticData>(File.ReadAllText(FILE_PATH)) : new AnalyticData();
			}
			return m_data;
		}
	}

	public static void AddLocalEvent(string userID, EventsInfo info, string version, bool isCheat = false, bool hasPay = false)
	{
		AnalyticData data = DATA;
		string date = DateTime.Now.ToString("yyyy-MM-dd");
		// The registration date is set only while m_logCount is still 0, that is, by the first
		// event logged.
		if (data.m_logCount == 0)
		{
			data.m_regiestDate = DateTime.Now;
		}
		data.m_deviceID = userID;
		data.m_version = version;
		// Local minus UTC now, rounded to whole hours, so a half-hour zone loses its half.
		data.m_timeZone = (int)Math.Round((DateTime.Now - DateTime.UtcNow).TotalHours);
		// The flags are sticky: once true, a later false call leaves them true.
		data.m_isCheat |= isCheat;
		data.m_hasPay |= hasPay;
		if (!data.m_activeDate.Contains(date))
		{
			data.m_activeDate.Add(date);
		}
		add(data.m_eventCount, info.m_action, 1);
		add(dayOf(data.m_eventByDate, date), info.m_action, 1);
		if (info.m_value != 0)
		{
			add(data.m_currencyCount, info.m_action, info.m_value);
			add(dayOf(data.m_currencyByDate, date), info.m_action, info.m_value);
			// Only actions starting with "UseGem" feed the gem total; for example, a value of 30
			// adds 30.
			if (info.m_action.StartsWith("UseGem"))
			{
				data.m_useGemCount += info.m_value;
			}
		}
		data.m_logCount++;
		File.WriteAllText(FILE_PATH, JsonTool.Serialize(data));
	}

	// Sums up what was counted (there is no analytics server to send it to)
	public static void AnalyticData()
	{
		AnalyticData data = DATA;
		Debug.Log(string.Format("[LocalAnalytics] {0}: {1} events on {2} days, {3} gems used", data.m_deviceID, data.m_logCount, data.m_activeDate.Count, data.m_useGemCount));
	}

	static Dictionary<string, int> dayOf(Dictionary<string, Dictionary<string, int>> byDate, string date)
	{
		Dictionary<string, int> day;
		if (!byDate.TryGetValue(date, out day))
		{
			day = new Dictionary<string, int>();
			byDate.Add(date, day);
		}
		return day;
	}

	static void add(Dictionary<string, int> counts, string key, int amount)
	{
		int count;
		// A null key counts under the empty string, and a missing key starts from 0 because
		// TryGetValue leaves count at 0.
		counts.TryGetValue(key ?? string.Empty, out count);
		counts[key ?? string.Empty] = count + amount;
	}
}
