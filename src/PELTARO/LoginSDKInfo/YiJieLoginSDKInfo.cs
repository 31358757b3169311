/*
 * Login SDK entry for Android in the domestic environment that reports its type as "onesdk" and
 * holds the channel id, channel user id and token from SDK login callbacks. onLoginCallback treats
 * a missing pending callback as an automatic login and hands the results to LoginManager as a
 * Hashtable; otherwise it reports Ok or Failed to the stored callback. GetToken serializes the
 * stored values as JSON, and Logined depends on the user id being set. Account switch and logout
 * events are forwarded to LoginManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;
using ExternalPropertyAttributes;


namespace PELTARO
{
    [System.Serializable]
    public class YiJieLoginSDKInfo : LoginSDKInfo
    {
        /// <summary>
        /// Runtime session state; JsonIgnore keeps these fields out of JSON serialization of this
        /// object.
        /// </summary>
        [JsonIgnore]
        private bool mInit;

        [JsonIgnore]
        private Action<LoginSDKInfo, ResultEnum, Hashtable> mLoginCallback;

        [JsonIgnore]
        private string channelId;

        [JsonIgnore]
        private string token;

        [JsonIgnore]
        private string channelName;

        [JsonIgnore]
        private bool mIsAutologin;

        [JsonIgnore]
        private bool mAutoLoginSuccess;
        public YiJieLoginSDKInfo()
            : base(LoginSDKEnum.YiJieLoginSDKInfo)
        {
            // Both values are stored as int casts of their enums.
            this.AvailablePlatform = (int)BuildPlatform.Android;
            AvailableType = (int)EnvironmentEnum.Domestic;
        }

        public override string PTYPE
        {
            get
            {
                return "onesdk";
            }
        }

        public override string PNAME
        {
            get
            {
                return getDisplayName();
            }
        }


        public override bool ForceVerify
        {
            get
            {
                return true;
            }
        }

        [JsonIgnore]
        public string GetChannelPTYPE
        {
            get
            {
                // For example, channelId "ABC" yields "onesdk,ABC"; before any login it yields
                // "onesdk,".
                return this.PTYPE + "," + channelId;
            }
        }

        internal override void Init(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
        {
        }


        public override void Login(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
        {
        }

        private void onLoginCallback(bool succeed, string cid, string cuserid, string tk)
        {
            // With no pending callback, the SDK result is handled as an automatic login.
            if (mLoginCallback == null)
            {
                //automatic login

                var response = new Hashtable();
                response.Add("success", succeed);
                response.Add("cid", cid);
                response.Add("cuserid", cuserid);
                response.Add("tk", tk);
                // The values are stored even when succeed is false; mAutoLoginSuccess records the
                // actual outcome.
                channelId = cid;
                m_userid = cuserid;
                token = tk;
                this.mAutoLoginSuccess = succeed;
                this.mIsAutologin = true;
                SingletonMonoBehaviourClass<LoginManager>.instance.OnSDKAutoLogin(this, response);
            }
            else if (succeed)
            {
                // Values are stored before the callback runs, so Logined and GetToken already
                // reflect them inside it.
                channelId = cid;
                m_userid = cuserid;
                token = tk;
                mLoginCallback(this, ResultEnum.Ok, null);
            }
            else
            {
                // On failure, the previously stored channel, user and token values stay as they
                // were.
                mLoginCallback(this, ResultEnum.Failed, null);
            }
        }

        private string getDisplayName()
        {
            return "账号";
        }

        public override string GetToken(Hashtable data = null)
        {
            // Produces a JSON object with three keys; any unset field is written as null.
            return JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                {"channelid", channelId},
                {"channeluserid", m_userid},
                {"token", token},
            });
        }

        public override void ClearSession()
        {
        }

        public string GetChannelName()
        {
            return string.Empty;
        }

        private string FixedYiJieChannelId(string channelId)
        {
            // For example, "{ab-cd}" becomes "ABCD"; a null argument throws NullReferenceException
            // here.
            channelId = channelId.ToUpper();
            channelId = channelId.Replace("{", string.Empty);
            channelId = channelId.Replace("}", string.Empty);
            channelId = channelId.Replace("-", string.Empty);
            return channelId;
        }

        public override bool Logined
        {
            get
            {
                // Becomes true once either login path in onLoginCallback stores a non-empty user
                // id.
                return !string.IsNullOrEmpty(m_userid);
            }
        }

        public override bool VerifyLoginData(LoginData data)
        {
            // Always returns false, whatever data is passed.
            return false;
        }

        private void onAccountSwitch()
        {
            SingletonMonoBehaviourClass<LoginManager>.instance.OnSDKSwitchAccount(this);
        }

        private void onAccountLogout()
        {
            SingletonMonoBehaviourClass<LoginManager>.instance.OnSDKExit(this);
        }

        public override void SDKonApplicationQuit()
        {
        }
    }
}
