// The networks of the newer ad mediation, by kind of ad.
public enum M_VideoProvider
{
	YoMob,
}

public enum M_InterstitialProvider
{
	WZAd,
}

public enum M_WallProvider
{
	Tapjoy,
}
