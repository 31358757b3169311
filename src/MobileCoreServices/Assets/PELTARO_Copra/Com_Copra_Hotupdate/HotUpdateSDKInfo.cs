/*
 * Defines the hot-update SDK choices as serializable entries on BaseSDKInfo, keyed by
 * HotUpdateSDKEnum. Each subclass passes its own enum value with active set to false. It then
 * records which build platforms and project types it applies to, as integer bit flags.
 */
using UnityEngine;


namespace PELTARO
{
    [System.Serializable]
    public class HotUpdateSDKInfo : BaseSDKInfo<HotUpdateSDKEnum>
    {
        public HotUpdateSDKInfo(HotUpdateSDKEnum sdkenum, bool active = false) : base(sdkenum, active)
        {
            
        }
    }

    [System.Serializable]
    public class DummyHotUpdateSDKInfo : HotUpdateSDKInfo
    {
        public DummyHotUpdateSDKInfo():base(HotUpdateSDKEnum.DummyHotUpdateSDKInfo,false)
        {
            // Each flag is cast to int before the OR, so the one integer holds both the Android
            // and iOS bits.
            AvailablePlatform = (int)BuildPlatform.Android | (int)BuildPlatform.iOS;
            AvailableType = (int)ProjectType.Mainland;
        }
    }

    [System.Serializable]
    public class LeBianHotUpdateSDKInfo : HotUpdateSDKInfo
    {
        public string MainChId;
        public string LeBianVersion;
        public LeBianHotUpdateSDKInfo():base(HotUpdateSDKEnum.LeBianHotUpdateSDKInfo,false)
        {
            // Android only, unlike the dummy entry, which allows both Android and iOS.
            AvailablePlatform = (int)BuildPlatform.Android ;
            AvailableType = (int)ProjectType.Mainland;
        }
    }
}
