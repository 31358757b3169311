/*
 * Adapts an SMS-based login, tagged "SMS" and offered in the domestic environment on both Android
 * and iOS. Each LoginSDKInfo operation is forwarded to the SMSsdkController singleton. Init passes
 * KEY and SERECT to the controller and reports Ok or Failed from its boolean result. Login and
 * Bind both ask the controller for login data: Login saves the session before reporting success,
 * while Bind hands the returned table to the caller instead. Tokens and session clearing also come
 * from the controller, and verification is not forced.
 */
using LitJson;
using System;
using System.Collections;
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.UI;


namespace PELTARO
{
    [System.Serializable]
    [MacroDependency("HAYWIRE_HOSPITAL")]
    public class SMSLoginSDKInfo : LoginSDKInfo
    {
        public string KEY;
        public string SERECT;
        public SMSLoginSDKInfo()
            : base(LoginSDKEnum.SMSLoginSDKInfo)
        {
            // The two BuildPlatform values are OR-ed into one int, marking both Android and iOS as
            // available.
            this.AvailablePlatform = (int)(BuildPlatform.Android | BuildPlatform.iOS);
            AvailableType = (int)EnvironmentEnum.Domestic;
        }

        public override string PTYPE
        {
            get
            {
                return "SMS";
            }
        }

        [JsonIgnore]
        public override string PNAME
        {
            get
            {
                return "手机账号";
            }
        }

        public override bool ForceVerify
        {
            get
            {
                return false;
            }
        }

        public override void ClearSession()
        {
            SingletonMonoBehaviourClass<SMSsdkController>.instance.ClearSession();
        }

        private void SaveSession()
        {
            SingletonMonoBehaviourClass<SMSsdkController>.instance.SaveSession();
        }
        
        public override string GetToken(Hashtable data = null)
        {
            return SingletonMonoBehaviourClass<SMSsdkController>.instance.GetToken();
        }



        internal override void Init(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
        {
            if (SingletonMonoBehaviourClass<SMSsdkController>.instance.Init(KEY, SERECT))
            {
                cb(this, ResultEnum.Ok, null);
            }
            else
            {
                cb(this, ResultEnum.Failed, null);
            }
        }

        public override void Login(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
        {
            // On success SaveSession runs before the callback, so the controller's session is
            // stored by the time the caller sees Ok. The controller's table is not forwarded; null
            // is passed instead.
            SingletonMonoBehaviourClass<SMSsdkController>.instance.GetLoginData(new Action<bool, Hashtable>(
                (succeed, token) =>
                {
                    if (succeed)
                    {
                        SaveSession();
                        cb(this, ResultEnum.Ok, null);
                    }
                    else
                    {
                        cb(this, ResultEnum.Failed, null);
                    }
                }));
        }

        public override void Bind(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
        {
            // Unlike Login, no session is saved here, and on success the controller's table goes
            // through to the caller.
            SingletonMonoBehaviourClass<SMSsdkController>.instance.GetLoginData(new Action<bool, Hashtable>(
                (succeed, table) =>
                {
                    if (succeed)
                    {
                        cb(this, ResultEnum.Ok, table);
                    }
                    else
                    {
                        cb(this, ResultEnum.Failed, null);
                    }
                }));
        }

        public override bool VerifyLoginData(LoginData data)
        {
            // Logs the account data as JSON and accepts any LoginData without checking it.
            Debug.Log(JsonConvert.SerializeObject(data.AccountData));
            return true;
        }

        public override void SetOption(Hashtable data)
        {
            // Only a "CUSTOM_UI" entry is read, and without that key the controller is left
            // unchanged. The cast throws InvalidCastException if the value is not an
            // ILoginCustomUI.
            ILoginCustomUI custom_ui = null;
            if (data.ContainsKey("CUSTOM_UI"))
            {
                custom_ui = (ILoginCustomUI)data["CUSTOM_UI"];
                SingletonMonoBehaviourClass<SMSsdkController>.instance.SetCustomUI(custom_ui);
            }
        }


    }
}
