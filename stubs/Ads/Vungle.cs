// Stand-in for the Vungle SDK: no ad fills, unless a test fills one (Fill, not Vungle's); a filled video plays
// (AdVideo) and ends as a completed view.
using System;
using System.Collections.Generic;

public class AdFinishedEventArgs : EventArgs
{
	public bool IsCompletedView { get; set; }
}

public static class Vungle
{
	static int s_filled;
	static bool s_inited;

	public static event Action<AdFinishedEventArgs> onAdFinishedEvent = delegate { };
	public static event Action<bool> adPlayableEvent = delegate { };

	/// <summary>Not Vungle's: a test makes that many videos available.</summary>
	public static void Fill(int videos = 1) {
		s_filled += videos;
		adPlayableEvent(isAdvertAvailable());
	}

	public static void init(string androidAppId, string iosAppId, string windowsAppId) { s_inited = true; }

	public static bool isAdvertAvailable() { return s_inited && s_filled > 0; }

	public static void playAdWithOptions(Dictionary<string, object> options) {
		if (!isAdvertAvailable()) { onAdFinishedEvent(new AdFinishedEventArgs()); return; }
		s_filled--;
		AdVideo.Play("Vungle", () => onAdFinishedEvent(new AdFinishedEventArgs { IsCompletedView = true }));
	}
}
