/*
 * Video provider that reports no video ready and whose ShowVideo only returns its SDK enum. Its
 * working path is IncentivizedAdListener, which turns the complete or incomplete state into a true
 * or false finish result for AdManager. Each result is tagged with the provider name and
 * m_networkShowingVideo.
 */
using UnityEngine;


namespace PELTARO
{
	public class HeyzapProvider : AdProvider, IAdProviderVideo
	{

		#region Singleton implementation
		static HeyzapProvider mInst;
		public static HeyzapProvider Inst
		{
			get
			{
				if (mInst == null)
				{
					mInst = new HeyzapProvider();
				}
				return mInst;
			}
		}
		#endregion
		
		public override string ProviderName {
			get {
				return "Heyzap";	
			}
		}
		
		bool mInited = false;
		/// <summary>
		/// Appended after a colon to the tag of every finish result sent to AdManager.
		/// </summary>
		string m_networkShowingVideo = string.Empty;
		
		public override void Init ()
		{
			if (mInited)
				return;
		}
		
		private void NetworkCallbackListener (string network, string callback)
		{
		}

		public bool IsVideoReady (string placement)
		{
			return false;
		}

		public AdSDKEnum ShowVideo (string placement)
		{
			return AdSDKEnum.HeyzapAdSDKInfo;
		}
		
		private void IncentivizedAdListener (string adState, string adTag)
		{
			// For example, "incentivized_result_complete" sends AdFinishResult(true, "Heyzap:"
			// plus this field). Any other adState is ignored, so AdManager gets no finish call for
			// it.
			if (adState == "incentivized_result_complete") 
			{
				AdManager.instance.OnVideoFinish(new AdFinishResult(true, ProviderName + ":" + m_networkShowingVideo));
			} 
			else if (adState == "incentivized_result_incomplete") 
			{
				AdManager.instance.OnVideoFinish(new AdFinishResult(false, ProviderName + ":" + m_networkShowingVideo));
			}
		}
	}
}
