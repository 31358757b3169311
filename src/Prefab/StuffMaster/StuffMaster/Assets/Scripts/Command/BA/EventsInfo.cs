using System.Collections.Generic;

// One analytics event (sent with 17-01, EventStatisticCmd): action, label, value and extra parameters.
public class EventsInfo
{
	public const string EVENT_SHOW_DISCOUNT_UI = GameDefines.EVENT_NAME_SHOW_DISCOUNT;

	public string m_category = "Game";
	public string m_action;
	public string m_label;
	public int m_value;
	public Dictionary<string, string> m_param = new Dictionary<string, string>();

	public EventsInfo()
	{
	}

	public EventsInfo(string action, string label, int value = 0)
	{
		m_action = action;
		m_label = label;
		m_value = value;
	}
}
