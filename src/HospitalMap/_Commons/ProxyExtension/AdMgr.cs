using System;
using PELTARO;

/// <summary>
/// The game's ad front: rewarded videos and interstitials, shown through PELTARO.AdManager (which has no ad
/// network in this build: nothing is ready, a video request ends unwatched).
/// </summary>
public class AdMgr
{
    private static AdMgr m_instance;

    public static AdMgr SharedInstance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new AdMgr();
            }
            return m_instance;
        }
    }

    private Action<bool, string> m_videoCallback;
    private Action<bool> m_interstitialCallback;

    public void Init()
    {
        AdManager.instance.EventVideoFinished -= onVideoFinish;
        AdManager.instance.EventVideoFinished += onVideoFinish;
        AdManager.instance.EventInterstitialFinished -= onInterstitialFinish;
        AdManager.instance.EventInterstitialFinished += onInterstitialFinish;
    }

    public bool HasVideoAd
    {
        get { return AdManager.instance.IsVideoReady; }
    }

    public bool HasInterstitialAd
    {
        get { return AdManager.instance.IsInterstitialReady; }
    }

    public bool IsShowingVideoAd
    {
        get { return AdManager.instance.IsVideoShowing; }
    }

    /// <summary>Shows a rewarded video: callback(watched to the end, network); returns the network.</summary>
    public string PlayVideo(Action<bool, string> callback)
    {
        m_videoCallback = callback;
        return AdManager.instance.ShowVideo();
    }

    public void PlayInterstitial(Action<bool> callback)
    {
        m_interstitialCallback = callback;
        AdManager.instance.ShowInterstitial();
    }

    /// <summary>The screen turned; no ad view is on screen to lay out again.</summary>
    public void OnOrientationChange(int orientation)
    {
    }

    private void onVideoFinish(AdFinishResult result)
    {
        Action<bool, string> callback = m_videoCallback;
        m_videoCallback = null;
        if (callback != null)
        {
            callback(result.cSuccess, result.cName);
        }
    }

    private void onInterstitialFinish(AdFinishResult result)
    {
        Action<bool> callback = m_interstitialCallback;
        m_interstitialCallback = null;
        if (callback != null)
        {
            callback(result.cSuccess);
        }
    }
}
