/*
 * Interstitial provider that reports through its own two events rather than calling AdManager. The
 * ready and failed callbacks raise OnInterstitialLoadComplete with true or false. The close
 * callback raises OnInterstitialFinished with true. Each event carries WZAd and a null message.
 * The platform list holds Android only, and IsInterstitialReady always answers false.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PELTARO
{
	public class WZAdProvider : MonoBehaviour, AdProviderInterstitial
	{
		private bool _IsInitialized;
		/// <summary>
		/// Both events start with an empty delegate, so raising one needs no null check when
		/// nothing subscribes.
		/// </summary>
		public event System.Action<bool, M_InterstitialProvider, string> OnInterstitialFinished = delegate {};
		public event System.Action<bool, M_InterstitialProvider, string> OnInterstitialLoadComplete = delegate {};
		
		/// <summary>
		/// AvaliablePlatfroms hands out this same list, so a caller that changes it changes this
		/// provider's list.
		/// </summary>
		private List<RuntimePlatform> _AvaliablePlatfroms = new List<RuntimePlatform>() {
			RuntimePlatform.Android,
		};
		
		# region public function
		
		public WZAdProvider()
		{
			
		}
		
		public AdSDKEnum SDKenum
		{
			get { return AdSDKEnum.WZAdSDKInfo; }
		}
		
		private void onInterstitialAdReady(string message)
		{
			OnInterstitialLoadComplete(true, M_InterstitialProvider.WZAd, null);
		}
		
		private void onInterstitialAdShow(string message)
		{
		}
		
		/// <summary>
		/// A failure goes through the load event, not the finish event, so subscribers see it as a
		/// failed load.
		/// </summary>
		private void onInterstitialAdFailed(string message)
		{
			OnInterstitialLoadComplete(false, M_InterstitialProvider.WZAd, null);
		}
		
		private void onInterstitialAdClose(string message)
		{
			OnInterstitialFinished(true, M_InterstitialProvider.WZAd, null);
		}
		
		public void Init() 
		{
		}

		public void LoadInterstitial(string placement = null)
		{
		}

		public void ShowInterstitial(string placement = null)
		{
		}

		public bool IsInterstitialReady
		{
			get
			{
				return false;
			}
		}
		
		public M_InterstitialProvider InterstitialProvider
		{
			get
			{
				return M_InterstitialProvider.WZAd;
			}
		}
		
		public List<RuntimePlatform> AvaliablePlatfroms
		{
			get
			{
				return _AvaliablePlatfroms;
			}
		}
		
		# endregion
	}
}
