/*
 * Interstitial provider whose readiness is a flag set by onInterstitialReady, which also tells
 * AdManager that an interstitial loaded. The close and fail callbacks report a true or false
 * finish to AdManager, tagged with the provider name. The show callback does nothing, and
 * ShowInterstitial only returns the SDK enum.
 */
using UnityEngine;

namespace PELTARO
{
	public class MeizuAdProvider : AdProvider, IAdProviderInterstitial
	{
		#region Singleton implementation
		static MeizuAdProvider mInst;
		public static MeizuAdProvider Inst
		{
			get
			{
				if (mInst == null)
				{
					mInst = new MeizuAdProvider();
				}
				return mInst;
			}
		}
		#endregion
		
		bool mInited = false;
		/// <summary>
		/// Set by the ready callback and cleared nowhere in this class, so IsInterstitialReady
		/// keeps answering true after the first ready.
		/// </summary>
		bool mIsReady = false;
		string m_mzid;
		
		public override string ProviderName {
			get {
				return "Meizu";	
			}
		}
		
		public override void Init ()
		{
		}

		public bool IsInterstitialReady (string placement)
		{
			return mIsReady;
		}

		public AdSDKEnum ShowInterstitial (string placement)
		{
			return AdSDKEnum.MeiZuAdSDKInfo;
		}
		
		private void onInterstitialAdClose(string message)
		{
			AdManager.instance.OnInterstitialFinish(new AdFinishResult(true, ProviderName));
		}
		
		private void onInterstitialFail(string message)
		{
			AdManager.instance.OnInterstitialFinish(new AdFinishResult(false, ProviderName));
		}
		
		private void onInterstitialShow(string message)
		{
			
		}
		
		private void onInterstitialReady(string message)
		{
			// The flag is set before AdManager is notified, so a readiness check made while
			// AdManager handles the load already sees true.
			mIsReady = true;
			AdManager.instance.OnInterstitialLoaded();
		}
	}
}
