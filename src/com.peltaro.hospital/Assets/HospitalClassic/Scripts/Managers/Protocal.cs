/// <summary>Notifications the save-sync code sends.</summary>
public static class Protocal
{
	/// <summary>Runs a DelayActionInfo after its delay.</summary>
	public const string GameTimerTrigger = MsgEnums.MSG_DELAY_ACTION;
}
