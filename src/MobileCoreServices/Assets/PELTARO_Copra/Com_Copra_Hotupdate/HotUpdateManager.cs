/*
 * Looks up the info registered for a hot-update SDK and returns its version string, first
 * initializing the shared manager instance if needed. Only the LeBian entry yields a version;
 * missing, inactive, Dummy or other entries give an empty string.
 */
using System;

using UnityEngine;



namespace PELTARO
{
    /// <summary>
    /// 更新manager.
    /// </summary>
    [System.Serializable]
    public class HotUpdateManager : BaseManager<HotUpdateManager,HotUpdateSDKInfo,HotUpdateSDKEnum>
    {

        public string GetVersion(HotUpdateSDKEnum sdk)
        {
            // Init runs at most once here, guarded by IsInited, so the SDK info lookup sees an
            // initialized manager.
            if(!SingletonMonoBehaviourClass<HotUpdateManager>.instance.IsInited)
			{
                SingletonMonoBehaviourClass<HotUpdateManager>.instance.Init(null);
			}
            var sdkinfo = GetSDKInfo(sdk);

            if (sdkinfo == null || !sdkinfo.IsActive)
            {
                return string.Empty;
            }        
            switch (sdk)
            {
				case HotUpdateSDKEnum.LeBianHotUpdateSDKInfo:
				{
					// Assumes the info registered under this enum value is a
					// LeBianHotUpdateSDKInfo.
					return (sdkinfo as LeBianHotUpdateSDKInfo).LeBianVersion;
				}
				case HotUpdateSDKEnum.DummyHotUpdateSDKInfo:
				{
					break;
				}
                default:
                    {                        
                        break;
                    }
            }
            return string.Empty ;
        }
    }
}
