/*
 * Wraps the Chartboost SDK as a lazily created singleton rewarded-video provider for AdManager.
 * Init creates a persistent Chartboost GameObject when none exists and subscribes to the SDK's
 * rewarded-video events; those handlers then report showing and finishing back to AdManager. Both
 * the readiness check and showing use the fixed CBLocation.MainMenu location.
 */
using UnityEngine;
using ChartboostSDK;


namespace PELTARO
{
	public class ChartboostAdProvider : AdProvider, IAdProviderVideo
	{	
		#region Singleton implementation
		static ChartboostAdProvider mInst;
		public static ChartboostAdProvider Inst
		{
			get
			{
				if (mInst == null)
				{
					mInst = new ChartboostAdProvider();
				}
				return mInst;
			}
		}
		#endregion
		
		/// <summary>
		/// Guards Init so the SDK event handlers are subscribed only once for this instance.
		/// </summary>
		bool mInited = false;
		
		
		public override void Init ()
		{
			if (mInited == true)
				return;
			
			// Reuses a Chartboost component already in the scene; otherwise one is created on a
			// new object that is kept across scene loads.
			if (Object.FindObjectOfType<Chartboost>() == null)
			{
				GameObject go = new GameObject("Chartboost");
				go.AddComponent<Chartboost>();
				GameObject.DontDestroyOnLoad(go);
			}
			
			Chartboost.setShouldPrefetchVideoContent(true);
			Chartboost.didCacheRewardedVideo += Chartboost_didCacheRewardedVideo;
			Chartboost.didCloseRewardedVideo += Chartboost_didCloseRewardedVideo;
			Chartboost.didDismissRewardedVideo += Chartboost_didDismissRewardedVideo;
			Chartboost.didDisplayRewardedVideo += Chartboost_didDisplayRewardVideo;
			Chartboost.didCompleteRewardedVideo += Chartboost_didCompleteRewardVideo;
			
			mInited = true;
		}

		public override string ProviderName {
			get {
				return "Chartboost";	
			}
		}
		
		#region Chartboost event handler
		/// <summary>
		/// Dismiss and close both report an unrewarded finish to AdManager; only
		/// didCompleteRewardedVideo reports success.
		/// </summary>
		void Chartboost_didDismissRewardedVideo (CBLocation obj)
		{
			AdManager.instance.OnVideoFinish(new AdFinishResult(false, this.ProviderName));
		}

		void Chartboost_didCompleteRewardVideo (CBLocation arg1, int arg2)
		{
			AdManager.instance.OnVideoFinish(new AdFinishResult(true, this.ProviderName));
		}

		void Chartboost_didDisplayRewardVideo (CBLocation obj)
		{
			AdManager.instance.OnVideoShowing(ProviderName);
		}

		void Chartboost_didCloseRewardedVideo (CBLocation arg1)
		{
			AdManager.instance.OnVideoFinish(new AdFinishResult(false, this.ProviderName));
		}

		void Chartboost_didCacheRewardedVideo (CBLocation location)
		{
			
		}
		#endregion

		/// <summary>
		/// The placement argument is not used; readiness is always checked for CBLocation.MainMenu,
		/// the same location ShowVideo uses.
		/// </summary>
		public bool IsVideoReady (string placement)
		{
			return Chartboost.hasRewardedVideo(CBLocation.MainMenu);
		}

		public AdSDKEnum ShowVideo (string placement)
		{
			Chartboost.showRewardedVideo(CBLocation.MainMenu);
			return AdSDKEnum.ChartboostAdSDKInfo;
		}
	}
}
