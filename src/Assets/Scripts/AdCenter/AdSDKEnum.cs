namespace PELTARO
{
	/// <summary>The ad networks; each value is also the name of its AdSDKInfo class.</summary>
	public enum AdSDKEnum
	{
		ChartboostAdSDKInfo,
		DummyAdSDKInfo,
		HeyzapAdSDKInfo,
		MeiZuAdSDKInfo,
		TapjoyAdSDKInfo,
		UnityAdsAdSDKInfo,
		VungleAdSDKInfo,
		WZAdSDKInfo,
		YoMobAdSDKInfo,
	}
}
