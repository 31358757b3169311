/*
 * Wraps the Vungle SDK as a lazily created singleton video provider. Init subscribes to Vungle's
 * finish and playable events and initializes the SDK with the app id from AdManager's
 * VungleAdSDKInfo. A finished ad is reported to AdManager with success taken from IsCompletedView.
 */
using UnityEngine;

namespace PELTARO
{
	public class VungleAdProvider : AdProvider, IAdProviderVideo
	{
		#region Singleton implementation
		static VungleAdProvider mInst;
		public static VungleAdProvider Inst
		{
			get
			{
				if (mInst == null)
				{
					mInst = new VungleAdProvider();
				}
				return mInst;
			}
		}
		#endregion
		
		public override string ProviderName {
			get {
				return "Vungle";	
			}
		}
		
		/// <summary>
		/// Has no inited flag, so each call subscribes the handlers again and calls Vungle.init
		/// again.
		/// </summary>
		public override void Init ()
		{
			M_Logger.Log("VungleAdProvider Init()");
			
			Vungle.onAdFinishedEvent += Vungle_onAdFinishedEvent;
			Vungle.adPlayableEvent += Vungle_adPlayableEvent;
			
			VungleAdSDKInfo vungleSdkInfo = AdManager.instance.GetSDKInfo(AdSDKEnum.VungleAdSDKInfo) as VungleAdSDKInfo;
			Vungle.init (vungleSdkInfo.AppId, vungleSdkInfo.AppId, string.Empty);
			
			UnityEngine.Debug.Log("Vungle intialized with Id: " + vungleSdkInfo.AppId);
		}

		private void Vungle_adPlayableEvent (bool obj)
		{
		}

		private void Vungle_onAdFinishedEvent (AdFinishedEventArgs obj)
		{
			AdManager.instance.OnVideoFinish(new AdFinishResult(obj.IsCompletedView, this.ProviderName));
		}
		
		/// <summary>
		/// Ignores placement and asks Vungle whether any advert is available.
		/// </summary>
		public bool IsVideoReady (string placement)
		{
			return Vungle.isAdvertAvailable ();
		}
		
		public AdSDKEnum ShowVideo (string placement)
		{
			Vungle.playAdWithOptions (new System.Collections.Generic.Dictionary<string, object> { 
				{ "matchVideo", true }, 
				{ "autoRotate", false }
			});
			
			// OnVideoShowing is reported right after the play call, not from an SDK callback.
			AdManager.instance.OnVideoShowing(ProviderName);
			return AdSDKEnum.VungleAdSDKInfo;
		}
	}
}
