// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): no ad fills, unless a test fills one (Fill, not Unity
// Ads'); a filled video plays (AdVideo) and ends Finished.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		static int s_filled;

		public static bool isInitialized { get; private set; }

		/// <summary>Not Unity Ads': a test makes that many videos available.</summary>
		public static void Fill(int videos = 1) { s_filled += videos; }

		public static void Initialize(string gameId, bool testMode) { isInitialized = true; }

		public static bool IsReady(string placementId) { return isInitialized && s_filled > 0; }

		public static void Show(string placementId, ShowOptions showOptions) {
			if (!IsReady(placementId)) { showOptions.resultCallback(ShowResult.Failed); return; }
			s_filled--;
			AdVideo.Play("UnityAds", () => showOptions.resultCallback(ShowResult.Finished));
		}
	}
}
