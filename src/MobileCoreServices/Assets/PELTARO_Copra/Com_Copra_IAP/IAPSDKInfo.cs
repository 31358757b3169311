/*
 * Lists the payment SDK entries that can be configured. IAPSDKInfo narrows BaseSDKInfo to
 * IAPSDKEnum, and each subclass calls it with its matching enum value and active set to false.
 * Each subclass then marks the build platforms it supports and sets the project type to Mainland.
 * Platforms are combined with | on the enum before the cast to int, so an entry for Android and
 * iOS stores one integer with both bits set. The per-SDK string fields hold identifiers, keys and
 * URLs, and they stay null until set from serialized data.
 */
using UnityEngine;

namespace PELTARO
{
    [System.Serializable]
    public class IAPSDKInfo : BaseSDKInfo<IAPSDKEnum>
    {
        /// <summary>
        /// active defaults to false, and every subclass here also passes false explicitly, so all
        /// entries start inactive.
        /// </summary>
        public IAPSDKInfo(IAPSDKEnum sdkenum, bool active = false) : base(sdkenum, active)
		{
		}

    }
    [System.Serializable]
    public class DummyIAPSDKInfo : IAPSDKInfo
    {
        public string TEST_URL;
        /// <summary>
        /// Being const, TEST_SKU is a compile-time value that Unity does not serialize, unlike
        /// TEST_URL.
        /// </summary>
        public const string TEST_SKU = "PELTARO.TEST.OK.ITEM.SKU";

        public DummyIAPSDKInfo():base(IAPSDKEnum.DummyIAPSDKInfo,false)
        {
            // Android and iOS together; most other entries in this file are Android only.
            AvailablePlatform = (int)(BuildPlatform.Android | BuildPlatform.iOS);
            AvailableType = (int)ProjectType.Mainland;
        }
    }

    [System.Serializable]
    public class HuaWeiIAPSDKInfo : IAPSDKInfo
    {
        public string PAY_ID;
        public string PAY_RSA_PUBLIC;
        public string PAY_RSA_PRIVATE;

        public HuaWeiIAPSDKInfo():base(IAPSDKEnum.HuaWeiIAPSDKInfo,false)
        {
            AvailablePlatform = (int)(BuildPlatform.Android);
            AvailableType = (int)ProjectType.Mainland;
        }
    }

    [System.Serializable]
    public class YiJieIAPSDKInfo : IAPSDKInfo
    {
        /// <summary>
        /// checkURL and syncURL are only stored here; nothing in this class reads them.
        /// </summary>
        public string checkURL;
        public string syncURL;  
        public YiJieIAPSDKInfo():base(IAPSDKEnum.YiJieIAPSDKInfo,false)
        {
            AvailablePlatform = (int)(BuildPlatform.Android);
            AvailableType = (int)ProjectType.Mainland;
        }
    }

    [System.Serializable]
    public class UnityIAPSDKInfo : IAPSDKInfo
    {
        /// <summary>
        /// Carries no extra fields; its enum value and platform flags are all it adds.
        /// </summary>
        public UnityIAPSDKInfo():base(IAPSDKEnum.UnityIAPSDKInfo,false)
        {
            AvailablePlatform = (int)(BuildPlatform.Android | BuildPlatform.iOS);
            AvailableType = (int)ProjectType.Mainland;
        }
    }

    [System.Serializable]
    public class JinLiIAPSDKInfo : IAPSDKInfo
    {
        public string API_KEY;
        public string PAY_RSA_PUBLIC;
        public string PAY_RSA_PRIVATE;       
        /// <summary>
        /// JinLi has the same RSA field pair as HuaWei but takes API_KEY in place of PAY_ID.
        /// </summary>
        public JinLiIAPSDKInfo() : base(IAPSDKEnum.JinLiIAPSDKInfo, false)
        {
            AvailablePlatform = (int)(BuildPlatform.Android);
            AvailableType = (int)ProjectType.Mainland;
        }
    }

    [System.Serializable]
    public class OppoIAPSDKInfo : IAPSDKInfo
    {
        public OppoIAPSDKInfo() : base(IAPSDKEnum.OppoIAPSDKInfo, false)
        {
            AvailablePlatform = (int)(BuildPlatform.Android);
            AvailableType = (int)ProjectType.Mainland;
        }
    }

    [System.Serializable]
    public class VivoIAPSDKInfo : IAPSDKInfo
    {
        public string STORE_ID;
        public string APP_ID;
        public string SIGN_KEY;
        public VivoIAPSDKInfo() : base(IAPSDKEnum.VivoIAPSDKInfo, false)
        {
            AvailablePlatform = (int)(BuildPlatform.Android);
            AvailableType = (int)ProjectType.Mainland;
        }
    }

    [System.Serializable]
    public class MeiZuIAPSDKInfo : IAPSDKInfo
    {
        public MeiZuIAPSDKInfo() : base(IAPSDKEnum.MeiZuIAPSDKInfo, false)
        {
            AvailablePlatform = (int)(BuildPlatform.Android);
            AvailableType = (int)ProjectType.Mainland;
        }
    }

    [System.Serializable]
    public class UCIAPSDKInfo : IAPSDKInfo
    {
        public string APP_ID;
        public string APP_KEY;
        public UCIAPSDKInfo() : base(IAPSDKEnum.UCIAPSDKInfo, false)
        {
            AvailablePlatform = (int)(BuildPlatform.Android);
            AvailableType = (int)ProjectType.Mainland;
        }
    }

    [System.Serializable]
    public class WDJIAPSDKInfo : IAPSDKInfo
    {
        public WDJIAPSDKInfo() : base(IAPSDKEnum.WDJIAPSDKInfo, false)
        {
            AvailablePlatform = (int)(BuildPlatform.Android);
            AvailableType = (int)ProjectType.Mainland;
        }
    }

    [System.Serializable]
    public class MidasIAPSDKInfo : IAPSDKInfo
    {
        public string APP_KEY;
        /// <summary>
        /// Both APP_KEY and APP_KEY_SANDBOX are kept alongside ANDROID_OFFER_ID; which key gets
        /// used is decided outside this class.
        /// </summary>
        public string APP_KEY_SANDBOX;
        public string ANDROID_OFFER_ID;
        public MidasIAPSDKInfo() : base(IAPSDKEnum.MidasIAPSDKInfo, false)
        {
            AvailablePlatform = (int)(BuildPlatform.Android);
            AvailableType = (int)ProjectType.Mainland;
        }
    }

    [System.Serializable]
    public class ZSYIAPSDKInfo : IAPSDKInfo
    {
        public ZSYIAPSDKInfo() : base(IAPSDKEnum.ZSYIAPSDKInfo, false)
        {
            // Like the Unity and dummy entries, ZSY is marked for both Android and iOS.
            AvailablePlatform = (int)(BuildPlatform.Android | BuildPlatform.iOS);
            AvailableType = (int)ProjectType.Mainland;
        }
    }



    [System.Serializable]
    public class YSDKIAPSDKInfo : IAPSDKInfo
    {
        public YSDKIAPSDKInfo() : base(IAPSDKEnum.YSDKIAPSDKInfo, false)
        {
            AvailablePlatform = (int)(BuildPlatform.Android);
            AvailableType = (int)ProjectType.Mainland;
        }
    }
}
