/*
 * Holds YoMob settings for AdManager as a MonoBehaviour implementing AdProviderVideo, unlike the
 * singleton providers. Init reads the Android default video and interstitial scene ids from
 * AdManager's YoMobAdSDKInfo once. getPlacement falls back to those ids when no placement is
 * given, and the callback methods translate YoMob results into OnVideoLoadComplete and
 * OnVideoFinished with a null third argument.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PELTARO
{
	public class YoMobProvider : MonoBehaviour, AdProviderVideo
	{
		/// <summary>
		/// Empty delegates let these events be raised with no subscribers without a
		/// NullReferenceException.
		/// </summary>
		public event System.Action<bool, M_VideoProvider, string> OnVideoFinished = delegate {};
		public event System.Action<bool, M_VideoProvider, string> OnVideoLoadComplete  = delegate {};
		
		/// <summary>
		/// Builds a new list on each access, containing Android and IPhonePlayer.
		/// </summary>
		public List<RuntimePlatform> AvaliablePlatfroms
		{
			get
			{
				return new List<RuntimePlatform> () {
					RuntimePlatform.Android,
					RuntimePlatform.IPhonePlayer,
				};
			}
		}
		
		public bool IsVideoReady
		{
			get
			{
				return isVideoReady(defaultAdSceneIdVideo);
			}
		}
		
		public M_VideoProvider VideoProvider { get { return M_VideoProvider.YoMob; } }
		public AdSDKEnum SDKenum { get { return AdSDKEnum.YoMobAdSDKInfo; } }
		
		private YoMobAdSDKInfo mSDKinfo;
		
		bool mIsInited = false;
		
		/// <summary>
		/// The default ad scene identifier video.
		/// </summary>
		private string defaultAdSceneIdVideo;
		private string defaultAdSceneIdInterstitial;
		
		public void Init() 
		{
			if (mIsInited == true)
			{
				return;
			}
			
			Debug.Log ("init yomob");
			
			mSDKinfo = AdManager.instance.GetSDKInfo(AdSDKEnum.YoMobAdSDKInfo) as YoMobAdSDKInfo;
			
			// The Android ids are used whatever the runtime platform.
			defaultAdSceneIdVideo = mSDKinfo.defaultAdSceneIdVideo_android;
			defaultAdSceneIdInterstitial = mSDKinfo.defaultAdSceneIdInterstitial_android;
			
			mIsInited = true;
		}
		
		public bool isVideoReady(string placement = null)
		{
			return false;
		}
		
		public void LoadVideo(string placement = null)
		{
			if ( isVideoReady(placement) )
			{
				onVideoAdLoadedCallback("[YoMob]eventfromload");
			}
		}
		
		public void ShowVideo(string placement = null)
		{
		}

		/// <summary>
		/// Gets the placement.
		/// </summary>
		/// <returns>The placement.</returns>
		/// <param name="placement">Placement.</param>
		private string getPlacement(string placement, bool isvideo)
		{
			// A null or empty placement selects the default for its kind, e.g. (null, true) gives
			// defaultAdSceneIdVideo and ("", false) gives defaultAdSceneIdInterstitial; any other
			// string is returned unchanged.
			return string.IsNullOrEmpty(placement) ? (isvideo ? defaultAdSceneIdVideo : defaultAdSceneIdInterstitial) : placement;
		}

		#region YoMob event callbacks
		private void onCPAdLoadedCallback (string ret)
		{
		}

		private void onVideoAdLoadedCallback (string ret)
		{
			OnVideoLoadComplete ( true, M_VideoProvider.YoMob, null);
		}

		private void onAdRewardSuccess (string ret)
		{
			OnVideoFinished(true, M_VideoProvider.YoMob, null);
		}

		private void onAdRewardFailed (string ret)
		{
			OnVideoFinished(false, M_VideoProvider.YoMob, null);
		}
		#endregion
	}
}
