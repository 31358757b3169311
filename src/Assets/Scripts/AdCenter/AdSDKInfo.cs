/*
 * Entries of the ad SDK list: each subclass passes its network's AdSDKEnum value to the shared
 * constructor and adds, as serializable fields, the keys that network needs. Every entry marks
 * itself available on both Android and iOS.
 */
namespace PELTARO
{
	/// <summary>One ad network in AdManager's SDK list (Resources/PELTARO/AdManager.json): on or off, and its keys.</summary>
	[System.Serializable]
	public class AdSDKInfo : BaseSDKInfo<AdSDKEnum>
	{
		/// <summary>
		/// The subclasses pass only their enum, so active keeps its default of false here.
		/// </summary>
		public AdSDKInfo(AdSDKEnum sdkenum, bool active = false) : base(sdkenum, active)
		{
			// Both platform flags are OR-ed into one bitmask int.
			AvailablePlatform = (int)BuildPlatform.Android | (int)BuildPlatform.iOS;
		}
	}

	[System.Serializable]
	public class ChartboostAdSDKInfo : AdSDKInfo
	{
		public ChartboostAdSDKInfo() : base(AdSDKEnum.ChartboostAdSDKInfo) { }
	}

	[System.Serializable]
	public class DummyAdSDKInfo : AdSDKInfo
	{
		public DummyAdSDKInfo() : base(AdSDKEnum.DummyAdSDKInfo) { }
	}

	[System.Serializable]
	public class HeyzapAdSDKInfo : AdSDKInfo
	{
		public HeyzapAdSDKInfo() : base(AdSDKEnum.HeyzapAdSDKInfo) { }
	}

	[System.Serializable]
	public class MeiZuAdSDKInfo : AdSDKInfo
	{
		public MeiZuAdSDKInfo() : base(AdSDKEnum.MeiZuAdSDKInfo) { }
	}

	[System.Serializable]
	public class TapjoyAdSDKInfo : AdSDKInfo
	{
		/// <summary>
		/// Per-network keys are plain public fields, so the serializer can fill them from the SDK
		/// list.
		/// </summary>
		public string SDK_Key;
		public string Placement_Name;
		public TapjoyAdSDKInfo() : base(AdSDKEnum.TapjoyAdSDKInfo) { }
	}

	[System.Serializable]
	public class UnityAdsAdSDKInfo : AdSDKInfo
	{
		public string AppId;
		public UnityAdsAdSDKInfo() : base(AdSDKEnum.UnityAdsAdSDKInfo) { }
	}

	[System.Serializable]
	public class VungleAdSDKInfo : AdSDKInfo
	{
		public string AppId;
		public VungleAdSDKInfo() : base(AdSDKEnum.VungleAdSDKInfo) { }
	}

	[System.Serializable]
	public class WZAdSDKInfo : AdSDKInfo
	{
		public WZAdSDKInfo() : base(AdSDKEnum.WZAdSDKInfo) { }
	}

	[System.Serializable]
	public class YoMobAdSDKInfo : AdSDKInfo
	{
		/// <summary>
		/// Only Android scene ids are declared for this network.
		/// </summary>
		public string defaultAdSceneIdVideo_android;
		public string defaultAdSceneIdInterstitial_android;
		public YoMobAdSDKInfo() : base(AdSDKEnum.YoMobAdSDKInfo) { }
	}
}
