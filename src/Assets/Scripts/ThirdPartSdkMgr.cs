/*
 * Starts third-party SDKs. Awake sets the static loaded flag and keeps this object across scene
 * loads. Start initialises analytics with the channel ID and the hot-update manager, then
 * reflectively calls a public static InitTapjoy on a TapjoyPELTAROInit type if this assembly
 * contains one.
 */
using UnityEngine;
using PELTARO;

public class ThirdPartSdkMgr : MonoBehaviour
{
    public static bool m_loaded = false;
	void Awake ()
    {
		m_loaded = true;
		DontDestroyOnLoad(this);
	}

	// Use this for initialization
	void  Start ()
    {
        PELTARO.AnalyticsManager.instance.Init(GameChannelMgr.SharedInstance.UMengChannelID);
        PELTARO.HotUpdateManager.instance.Init();
        System.Reflection.Assembly a = System.Reflection.Assembly.GetAssembly(typeof(ThirdPartSdkMgr));
        System.Type tapjoyPeltaroInit = a.GetType("TapjoyPELTAROInit");
        if (tapjoyPeltaroInit != null)
        {
            System.Reflection.MethodInfo init = tapjoyPeltaroInit.GetMethod("InitTapjoy", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
            if (init != null)
            {
                init.Invoke(null, null);
            }
        }
    }
	
    /// <summary>
    /// Ends the analytics session while the app is paused and starts a new one on resume.
    /// </summary>
    void OnApplicationPause (bool pauseStatus)
    {
        if (pauseStatus)
        {
            AnalyticsManager.instance.EndSession();
        }
        else AnalyticsManager.instance.StartSession();
    }
}
