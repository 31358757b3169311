using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PELTARO
{
	/// <summary>
	/// Ad manager between the ad networks (video, interstitial, offer wall) and the game: it starts the networks that
	/// its SDK list (Resources/PELTARO/AdManager.json) turns on, shows through the first one that has an ad, in the
	/// order of the remote config's weights (else the list's order), and hands their reports on to the game.
	/// </summary>
	public class AdManager : BaseManager<AdManager, AdSDKInfo, AdSDKEnum>
	{
		/// <summary>The placement of the rewarded videos (the networks' default one).</summary>
		public const string VIDEO_PLACEMENT = "rewardedVideo";

		public event Action<AdFinishResult> EventWallFinished = delegate { };
		public event Action<AdLoadResult> EventWallLoaded = delegate { };
		public event Action<bool> EventWallRewardDelivered = delegate { };
		public event Action<AdFinishResult> EventVideoFinished = delegate { };
		public event Action<AdFinishResult> EventInterstitialFinished = delegate { };

		private List<AdProvider> m_providers = new List<AdProvider>();
		private Dictionary<string, List<Dictionary<string, int>>> m_providerPriority;
		private bool m_interstitialOnCarrier = true;
		private bool m_videoOnCarrier = true;
		private bool m_wallOnCarrier = true;
		private bool m_interstitialLoaded;

		void Awake()
		{
			Init();
		}

		/// <summary>Starts the networks that the SDK list turns on.</summary>
		public override void InitManager()
		{
			base.InitManager();
			foreach (AdSDKInfo info in SDKs[Platform].Where(CheckSDKInfoShouldActive))
			{
				AdProvider provider = getProvider((AdSDKEnum)Enum.Parse(typeof(AdSDKEnum), info.Name));
				if (provider == null)
				{
					Debug.Log("Ad: " + info.Name + " is a component of the newer mediation, not started here");
					continue;
				}
				provider.Init();
				m_providers.Add(provider);
				IAdProviderWall wall = provider as IAdProviderWall;
				if (wall != null)
				{
					wall.OnWallFinished += HandleOnWallFinished;
					wall.OnWallLoadComplete += (success, network, info2) => EventWallLoaded(new AdLoadResult());
					wall.OnWallRewardDelivered += (success) => EventWallRewardDelivered(success);
					wall.LoadWall();
				}
			}
		}

		private static AdProvider getProvider(AdSDKEnum sdk)
		{
			switch (sdk)
			{
				case AdSDKEnum.ChartboostAdSDKInfo: return ChartboostAdProvider.Inst;
				case AdSDKEnum.DummyAdSDKInfo: return DummyAdProvider.Inst;
				case AdSDKEnum.HeyzapAdSDKInfo: return HeyzapProvider.Inst;
				case AdSDKEnum.MeiZuAdSDKInfo: return MeizuAdProvider.Inst;
				case AdSDKEnum.TapjoyAdSDKInfo: return TapjoyProvider.Inst;
				case AdSDKEnum.UnityAdsAdSDKInfo: return UnityAdsProvider.Inst;
				case AdSDKEnum.VungleAdSDKInfo: return VungleAdProvider.Inst;
				default: return null;     // YoMob, WZ: MonoBehaviours of the M_ mediation
			}
		}

		/// <summary>The started networks of that kind, the heaviest of the remote config's weights first.</summary>
		private List<T> ordered<T>(string kind) where T : class
		{
			List<Dictionary<string, int>> weights;
			Dictionary<string, int> weight = new Dictionary<string, int>();
			if (m_providerPriority != null && m_providerPriority.TryGetValue(kind, out weights))
			{
				foreach (KeyValuePair<string, int> kv in weights.SelectMany(d => d))
				{
					weight[kv.Key] = kv.Value;
				}
			}
			return m_providers.Where(p => p is T)
				.OrderByDescending(p => weight.ContainsKey(p.ProviderName) ? weight[p.ProviderName] : -1)
				.Cast<T>().ToList();
		}

		private bool onCarrierAllowed(bool allowed)
		{
			return allowed || Application.internetReachability != NetworkReachability.ReachableViaCarrierDataNetwork;
		}

		public bool IsWallReady
		{
			get { return onCarrierAllowed(m_wallOnCarrier) && ordered<IAdProviderWall>("Wall").Any(w => w.IsWallReady(null)); }
		}

		public bool IsVideoReady
		{
			get { return onCarrierAllowed(m_videoOnCarrier) && ordered<IAdProviderVideo>("Video").Any(v => v.IsVideoReady(VIDEO_PLACEMENT)); }
		}

		public bool IsInterstitialReady
		{
			get { return m_interstitialLoaded && onCarrierAllowed(m_interstitialOnCarrier); }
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

		/// <summary>Shows a rewarded video through the first network that has one; returns its name (none: the video ends unwatched).</summary>
		public string ShowVideo()
		{
			IAdProviderVideo video = IsVideoReady ? ordered<IAdProviderVideo>("Video").First(v => v.IsVideoReady(VIDEO_PLACEMENT)) : null;
			if (video == null)
			{
				OnVideoFinish(new AdFinishResult(false, string.Empty));
				return string.Empty;
			}
			video.ShowVideo(VIDEO_PLACEMENT);
			return ((AdProvider)video).ProviderName;
		}

		public void ShowInterstitial()
		{
			IAdProviderInterstitial interstitial = ordered<IAdProviderInterstitial>("Interstitial").FirstOrDefault(i => i.IsInterstitialReady(null));
			if (interstitial == null)
			{
				OnInterstitialFinish(new AdFinishResult(false, string.Empty));
				return;
			}
			interstitial.ShowInterstitial(null);
		}

		/// <summary>Opens the offer wall.</summary>
		public void ShowWall()
		{
			IAdProviderWall wall = ordered<IAdProviderWall>("Wall").FirstOrDefault(w => w.IsWallReady(null));
			if (wall == null)
			{
				EventWallFinished(new AdFinishResult(false, string.Empty));
				return;
			}
			wall.ShowWall(null);
		}

		/// <summary>Asks the wall for the credits earned: EventWallFinished.</summary>
		public void GetWallReward()
		{
			IAdProviderWall wall = ordered<IAdProviderWall>("Wall").FirstOrDefault();
			if (wall == null)
			{
				EventWallFinished(new AdFinishResult(false, string.Empty));
				return;
			}
			wall.GetWallReward();
		}

		/// <summary>Takes the credits from the wall account before they are given: EventWallRewardDelivered.</summary>
		public void SpendCurrencyWall(int amount)
		{
			IAdProviderWall wall = ordered<IAdProviderWall>("Wall").FirstOrDefault();
			if (wall == null)
			{
				EventWallRewardDelivered(false);
				return;
			}
			wall.SpendCurrency(amount);
		}

		// ---- reports of the ad networks ----

		public void HandleOnWallFinished(bool success, string currency, int balance)
		{
			AdFinishResult result = new AdFinishResult(success, currency);
			result.cAmount = balance;
			EventWallFinished(result);
		}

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
