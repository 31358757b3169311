// Sends the start-up milestones (first open, map loaded, movie watched...) as analytics events (17-01).
public static class PrintGameInfo
{
	public static void SendTempEvent(EventsInfo info)
	{
		PureMVC.Patterns.Facade.Instance.SendNotification(MsgEnums.MSG_EVENT_STATISTIC, info);
	}
}
