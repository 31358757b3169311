/*
 * Reports a video as ready for any placement. When asked to show one, it displays nothing and at
 * once tells AdManager the video finished with a true result.
 */
using UnityEngine;

namespace PELTARO
{
	public class DummyAdProvider : AdProvider, IAdProviderVideo
	{

		#region Singleton implementation
		static DummyAdProvider mInst;
		public static DummyAdProvider Inst
		{
			get
			{
				// Created on first access and kept in a static field, so every caller shares one
				// provider.
				if (mInst == null)
				{
					mInst = new DummyAdProvider();
				}
				return mInst;
			}
		}
		#endregion
		
		bool mInited = false;
		
		public override string ProviderName {
			get {
				return "Dummy";	
			}
		}
		
		public override void Init ()
		{
			// A repeat Init call returns early, so the log line appears once.
			if (mInited == true)
				return;
			
			Debug.Log("init dummy");
			
			mInited = true;
		}

		public bool IsVideoReady (string placement)
		{
			return true;
		}

		public AdSDKEnum ShowVideo (string placement)
		{
			// The finish callback runs before ShowVideo returns its enum, so AdManager gets the
			// result during the show call.
			AdManager.instance.OnVideoFinish(new AdFinishResult(true, "Dummy"));
			return AdSDKEnum.DummyAdSDKInfo;
		}
	}
}
