using UnityEngine;

// Log of the ad and offer-wall SDK wrappers.
public static class M_Logger
{
	public static void Log(string message)
	{
		Debug.Log("[M_Logger] " + message);
	}
}
