/*
 * Wraps Unity Ads as a lazily created singleton video provider: Init initializes the SDK once with
 * the app id from AdManager's UnityAdsAdSDKInfo, and ShowVideo shows a placement and routes its
 * result back to AdManager.
 */
using UnityEngine;
using UnityEngine.Advertisements;

namespace PELTARO
{
	public class UnityAdsProvider : AdProvider, IAdProviderVideo
	{
		#region Singleton implementation
		static UnityAdsProvider mInst;
		public static UnityAdsProvider Inst
		{
			get
			{
				if (mInst == null)
				{
					mInst = new UnityAdsProvider();
				}
				return mInst;
			}
		}
		#endregion

		bool mInited = false;

		public override string ProviderName {
			get {
				return "UnityAds";
			}
		}

		public override void Init ()
		{
			if (mInited == true)
				return;
			
			string appId = string.Empty;
			
			UnityAdsAdSDKInfo unityAdSdkInfo = AdManager.instance.GetSDKInfo (AdSDKEnum.UnityAdsAdSDKInfo) as UnityAdsAdSDKInfo;
			appId = unityAdSdkInfo.AppId;

			// The second argument turns test mode off.
			Advertisement.Initialize(appId, false);
			
			mInited = true;
		}

		public bool IsVideoReady (string placement)
		{
			return Advertisement.IsReady(placement);
		}

		public AdSDKEnum ShowVideo (string placement)
		{
			ShowOptions op = new ShowOptions();
			op.resultCallback = VideoFinished;
			Advertisement.Show(placement, op);
			
			// OnVideoShowing is reported as soon as Show is called, not from an SDK callback.
			AdManager.instance.OnVideoShowing(ProviderName);
			return AdSDKEnum.UnityAdsAdSDKInfo;
		}
		
		private void VideoFinished(ShowResult result)
		{
			Debug.Log("UnityAds Finish " + result);
			// Only ShowResult.Finished counts as success; Skipped and Failed are both reported as
			// unfinished.
			AdManager.instance.OnVideoFinish(new AdFinishResult(result == ShowResult.Finished, ProviderName));
		}
	}
}
