/*
 * Declares the "msdk" login provider for Android in the domestic environment, with MsdkKey,
 * QQAppId and WXAppId as serialized configuration. Most overrides return fixed values. Logined is
 * always true and VerifyLoginData always false. GetToken returns an empty string, GetExtraData a
 * fresh empty Hashtable, and GetPTYPE "msdk" whatever its argument. Init, Login, ClearSession and
 * Logout, the custom-event and message handlers, and the reload methods have empty bodies. Bind
 * only writes a log line.
 */
using UnityEngine;
using System.Collections;
using System;
using DataTools;
using Newtonsoft.Json;


namespace PELTARO
{
    [System.Serializable]
    public class MsdkLoginSDKInfo : LoginSDKInfo
    {
        public string MsdkKey;
        public string QQAppId;
        public string WXAppId;

        /// <summary>
        /// The callbacks, the platform key constant and the in-login and in-switch flags are all
        /// JsonIgnore, so they never enter the serialized configuration.
        /// </summary>
        [JsonIgnore]
        private Action<LoginSDKInfo, ResultEnum, Hashtable> m_loginCallback;

        [JsonIgnore]
        private Action<Hashtable> m_reauthoirzeCallback;

        [JsonIgnore]
        private static readonly string KEY_PLATFORM = "msdk_platform";

        [JsonIgnore]
        private bool m_inlogin;

        [JsonIgnore]
        private bool m_inswitch;

        public MsdkLoginSDKInfo()
            : base(LoginSDKEnum.MsdkLoginSDKInfo)
        {
            this.AvailablePlatform = (int)BuildPlatform.Android;
            AvailableType = (int)EnvironmentEnum.Domestic;
        }

        public override string PTYPE
        {
            get
            {
                return "msdk";
            }
        }
        public override string PNAME
        {
            get
            {
                return "MSDK";
            }
        }
        public override bool ForceVerify
        {
            get
            {
                return true;
            }
        }
        public override bool AlterSave
        {
            get
            {
                return true;
            }
        }


        internal override void Init(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
        {
        }
        private void Instance_SDKcustomEvent(LoginSDKInfo sdkinfo, string msg, Hashtable arg, Action<Hashtable> callback)
        {
        }

        public override void Login(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
        {
        }

        public override void Bind(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
        {
            Debug.Log("Msdk bind");
        }
        
        /// <summary>
        /// Reports a logged-in state no matter what session exists, so any caller checking Logined
        /// sees true for this provider.
        /// </summary>
        public override bool Logined
        {
            get
            {
                return true;
            }
        }

        public override bool VerifyLoginData(LoginData data)
        {
            return false;
        }

        public override Hashtable GetExtraData()
        {
            // A new Hashtable is built on each call, so a caller can add entries without affecting
            // later calls.
            return new Hashtable();
        }

        public override string GetToken(Hashtable data)
        {
            return string.Empty;
        }

        public override string GetPTYPE(Hashtable data = null)
        {
            return "msdk";
        }

        public override void ClearSession()
        {
        }
        public override void Logout()
        {
        }

        public void ReloadAndAutologin()
        {
        }

        private void ReloadGame()
        {
            
        }

        public void onSDKmessage(string message, Hashtable data, Action<Hashtable> callback)
        {
        }

    }
}
