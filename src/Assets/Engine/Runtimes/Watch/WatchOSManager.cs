using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

[MacroDependency("LOG_WATCH")]
public class WatchOSManager : MonoBehaviour
{
    public static WatchOSManager instance;


#if UNITY_IOS && !UNITY_EDITOR
    [DllImport("__Internal")]
    public static extern void _MessageToWatch(string _message);
    [DllImport("__Internal")]
    public static extern void _SetApplicationContext(string _context);
    [DllImport("__Internal")]
    public static extern void _InitUniWatch();
    [DllImport("__Internal")]
    public static extern System.IntPtr _GetApplicationContext();
    [DllImport("__Internal")]
    public static extern System.IntPtr _GetReceiveContext();
    [DllImport("__Internal")]
    public static extern bool _WatchIsPaired();
    [DllImport("__Internal")]
    public static extern bool _WatchIsReachable();
    [DllImport("__Internal")]
    public static extern bool _WatchAppIsInstalled();
    [DllImport("__Internal")]
    public static extern int _WatchActivationState();
    [DllImport("__Internal")]
    public static extern void _Appready();
    [DllImport("__Internal")]
    public static extern void _Appclose();
#else
    public static void _MessageToWatch(string _message){}
    public static void _SetApplicationContext(string _context){}
    public static void _InitUniWatch(){}
    public static System.IntPtr _GetApplicationContext(){return System.IntPtr.Zero;}
    public static System.IntPtr _GetReceiveContext(){return System.IntPtr.Zero;}
    public static bool _WatchIsPaired(){return false;}
    public static bool _WatchIsReachable(){return false;}
    public static bool _WatchAppIsInstalled(){ return false; }
    public static int _WatchActivationState() { return -1; }
    public static void _Appready() { }
    public static void _Appclose() { }
#endif
    public void Awake()
    {
        instance = this;
        Init();
    }

    void Init()
    {
    }

    public Dictionary<string, object> GetApplicationContext()
    {
        return null;
    }

    public Dictionary<string, object> GetReceivedContext()
    {
        System.IntPtr contextPtr = _GetReceiveContext();
        string context = Marshal.PtrToStringAnsi(contextPtr);
        Log(context);
        if (string.IsNullOrEmpty(context))
        {
            return null;
        }
        var watchMsg = JsonConvert.DeserializeObject<Dictionary<string, object>>(context);
        if (watchMsg == null || watchMsg.Count == 0)
        {
            return null;
        }
        return watchMsg;
    }

    public void SetApplicationContext(Dictionary<string, object> context)
    {
        var js = JsonConvert.SerializeObject(context);
        Log(js);
        _SetApplicationContext(js);
    }

    public delegate void delWathchMsg(WatchMsgVO msg);
    public delWathchMsg onReceiveMsg;
    public delegate void delContextUpdate();
    public delContextUpdate onContextUpdate;
    bool phoneInited = false;
    List<WatchMsgVO> cachedMsg = new List<WatchMsgVO>();
    void GetMessageFromWatch(string message)
    {
        WatchMsgVO msg = JsonConvert.DeserializeObject<WatchMsgVO>(message);
        if (!phoneInited)
        {
            cachedMsg.Add(msg);
        }
        else
        {
            if (onReceiveMsg != null)
            {
                onReceiveMsg(msg);
            }
            else
            {
#if LOG_WATCH
                Alert.Instance.Show("receivemsg", "error", true);
#endif
            }
        }

    }

    void OnApplicationQuit()
    {
        _Appclose();
    }

    void OnReceiveContextUpdate(string message)
    {
        if (onContextUpdate != null)
        {
            onContextUpdate();
        }
    }

    public void SendMessageToWatch(WatchMsgVO msg)
    {
        var js = JsonConvert.SerializeObject(msg);
        Log(js);
        _MessageToWatch(js);
    }

    public void WatchStateDidChange(string state)
    {
        if (string.IsNullOrEmpty(state))
            return;
        switch (state)
        {
            case "1":
                break;
            case "2":
                break;
            case "0":
                break;
        }
    }

    

    public void WatchReachabilityDidChange(string reach)
    {
        if (string.IsNullOrEmpty(reach))
            return;
        if (reach == "true")
        {
        }
        else if (reach == "false")
        {
        }

    }

    public List<WatchMsgVO> GetAllCachedMsg()
    {
        if (phoneInited)
            return null;
        phoneInited = true;
        return cachedMsg;
    }

    public bool WatchIsPaired()
    {
        return _WatchIsPaired();
    }

    public bool WatchIsReachable()
    {
        return _WatchIsReachable();
    }

    public bool WatchAppIsInstalled()
    {
        return _WatchAppIsInstalled();
    }

    public int WatchActivationState()
    {
        return _WatchActivationState();
    }

    [System.Diagnostics.Conditional("LOG_WATCH")]
    void Log(object info)
    {
        Debug.Log("[Watch]" + info);
    }
}
