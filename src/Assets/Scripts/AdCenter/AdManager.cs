using System;
using System.Collections.Generic;
using UnityEngine;

namespace PELTARO
{
	/// <summary>
	/// Ad manager between the ad networks (video, interstitial, offer wall) and the game: the networks report to it,
	/// it reports to the game. No ad network is linked into this build, so nothing fills: no video, interstitial or
	/// wall is ever ready, and a request to show one ends at once unwatched.
	/// </summary>
	public class AdManager : SingletonMonoBehaviourClass<AdManager>
	{
		public event Action<AdFinishResult> EventWallFinished = delegate { };
		public event Action<AdLoadResult> EventWallLoaded = delegate { };
		public event Action<bool> EventWallRewardDelivered = delegate { };
		public event Action<AdFinishResult> EventVideoFinished = delegate { };
		public event Action<AdFinishResult> EventInterstitialFinished = delegate { };

		private Dictionary<string, List<Dictionary<string, int>>> m_providerPriority;
		private bool m_interstitialOnCarrier = true;
		private bool m_videoOnCarrier = true;
		private bool m_wallOnCarrier = true;
		private bool m_interstitialLoaded;

		public bool IsWallReady
		{
			get { return false; }
		}

		public bool IsVideoReady
		{
			get { return false; }
		}

		public bool IsInterstitialReady
		{
			get { return m_interstitialLoaded && (m_interstitialOnCarrier || Application.internetReachability != NetworkReachability.ReachableViaCarrierDataNetwork); }
		}

		public bool IsVideoShowing { get; private set; }

		/// <summary>Which ad types may load over the mobile data network.</summary>
		public void SetCarrierEnable(bool interstitial, bool video, bool wall)
		{
			m_interstitialOnCarrier = interstitial;
			m_videoOnCarrier = video;
			m_wallOnCarrier = wall;
		}

		/// <summary>Weights of the networks per ad type ("Video", "Interstitial", "Wall"), from the remote config.</summary>
		public void ReorderProviderPriority(Dictionary<string, List<Dictionary<string, int>>> weights)
		{
			m_providerPriority = weights;
		}

		/// <summary>Shows a rewarded video; returns the network showing it (none: the video ends unwatched).</summary>
		public string ShowVideo()
		{
			OnVideoFinish(new AdFinishResult(false, string.Empty));
			return string.Empty;
		}

		public void ShowInterstitial()
		{
			OnInterstitialFinish(new AdFinishResult(false, string.Empty));
		}

		/// <summary>Opens the offer wall (none: it closes at once without credits).</summary>
		public void ShowWall()
		{
			EventWallFinished(new AdFinishResult(false, string.Empty));
		}

		/// <summary>Asks the wall for the credits earned (none here).</summary>
		public void GetWallReward()
		{
			EventWallFinished(new AdFinishResult(false, string.Empty));
		}

		/// <summary>Takes the credits from the wall account before they are given (no wall: not delivered).</summary>
		public void SpendCurrencyWall(int amount)
		{
			EventWallRewardDelivered(false);
		}

		// ---- reports of the ad networks ----

		public void OnVideoShowing(string providerName)
		{
			IsVideoShowing = true;
		}

		public void OnVideoFinish(AdFinishResult result)
		{
			IsVideoShowing = false;
			EventVideoFinished(result);
		}

		public void OnInterstitialLoaded()
		{
			m_interstitialLoaded = true;
		}

		public void OnInterstitialFinish(AdFinishResult result)
		{
			m_interstitialLoaded = false;
			EventInterstitialFinished(result);
		}
	}
}
