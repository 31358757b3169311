/// <summary>Keys of remote-config parameters.</summary>
public static class RemoteConfigParam
{
	/// <summary>Seconds between two uploads of the save.</summary>
	public const string SaverSyncInterval = "SaverSyncInterval";
}
