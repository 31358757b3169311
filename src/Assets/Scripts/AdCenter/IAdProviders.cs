using System;
using System.Collections.Generic;
using UnityEngine;

namespace PELTARO
{
	/// <summary>A network of rewarded videos: it reports the end to AdManager.OnVideoFinish.</summary>
	public interface IAdProviderVideo
	{
		bool IsVideoReady(string placement);
		AdSDKEnum ShowVideo(string placement);
	}

	/// <summary>A network of interstitials: it reports to AdManager.OnInterstitialLoaded / OnInterstitialFinish.</summary>
	public interface IAdProviderInterstitial
	{
		bool IsInterstitialReady(string placement);
		AdSDKEnum ShowInterstitial(string placement);
	}

	/// <summary>An offer wall: its events report the credits earned (OnWallFinished) and spent (OnWallRewardDelivered).</summary>
	public interface IAdProviderWall
	{
		event Action<bool, string, int> OnWallFinished;
		event Action<bool, M_WallProvider, string> OnWallLoadComplete;
		event Action<bool> OnWallRewardDelivered;
		bool IsWallReady(string placement);
		AdSDKEnum ShowWall(string placement);
		void LoadWall();
		void GetWallReward();
		void SpendCurrency(int amount);
	}

	/// <summary>A video network component of the newer mediation (M_VideoProvider), reporting through its own events.</summary>
	public interface AdProviderVideo
	{
		event Action<bool, M_VideoProvider, string> OnVideoFinished;
		event Action<bool, M_VideoProvider, string> OnVideoLoadComplete;
		List<RuntimePlatform> AvaliablePlatfroms { get; }
		bool IsVideoReady { get; }
		M_VideoProvider VideoProvider { get; }
		AdSDKEnum SDKenum { get; }
		void Init();
		void LoadVideo(string placement = null);
		void ShowVideo(string placement = null);
	}

	/// <summary>An interstitial network component of the newer mediation (M_InterstitialProvider).</summary>
	public interface AdProviderInterstitial
	{
		event Action<bool, M_InterstitialProvider, string> OnInterstitialFinished;
		event Action<bool, M_InterstitialProvider, string> OnInterstitialLoadComplete;
		List<RuntimePlatform> AvaliablePlatfroms { get; }
		bool IsInterstitialReady { get; }
		M_InterstitialProvider InterstitialProvider { get; }
		AdSDKEnum SDKenum { get; }
		void Init();
		void LoadInterstitial(string placement = null);
		void ShowInterstitial(string placement = null);
	}
}
