// Stand-in for the Chartboost SDK: no rewarded video fills, unless a test fills one (Fill, not Chartboost's); a filled
// video is displayed (AdVideo), completed, then closed.
using System;
using UnityEngine;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation MainMenu = new CBLocation("Main Menu");
		readonly string m_name;
		CBLocation(string name) { m_name = name; }
		public override string ToString() { return m_name; }
	}

	public class Chartboost : MonoBehaviour
	{
		static int s_filled;

		public static event Action<CBLocation> didCacheRewardedVideo = delegate { };
		public static event Action<CBLocation> didCloseRewardedVideo = delegate { };
		public static event Action<CBLocation> didDismissRewardedVideo = delegate { };
		public static event Action<CBLocation> didDisplayRewardedVideo = delegate { };
		public static event Action<CBLocation, int> didCompleteRewardedVideo = delegate { };

		/// <summary>Not Chartboost's: a test makes that many rewarded videos available (cached).</summary>
		public static void Fill(int videos = 1) {
			s_filled += videos;
			didCacheRewardedVideo(CBLocation.MainMenu);
		}

		public static void setShouldPrefetchVideoContent(bool shouldPrefetch) { }

		public static bool hasRewardedVideo(CBLocation location) { return s_filled > 0; }

		public static void showRewardedVideo(CBLocation location) {
			if (!hasRewardedVideo(location)) { didDismissRewardedVideo(location); return; }
			s_filled--;
			didDisplayRewardedVideo(location);
			AdVideo.Play("Chartboost", () => { didCompleteRewardedVideo(location, 0); didCloseRewardedVideo(location); });
		}
	}
}
