/*
 * Describes a login provider tagged "huawei" for Android in the domestic environment, with
 * verification forced and AlterSave set. Session state is the inherited m_userid and m_logined
 * plus a private m_payload, which GetToken hands back and ClearSession resets along with the other
 * two. VerifyLoginData accepts server LoginData only when its provider entry for this tag carries
 * the same non-empty id as the local m_userid. ProcessPayload formats a uid and access token as
 * one JSON string.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Newtonsoft.Json;
using UnityEngine;



namespace PELTARO
{
    [System.Serializable]
    public class HuaWeiLoginSDKInfo : LoginSDKInfo
    {
        public string APP_ID;
        public string CP_ID;
        public string BUYO_KEY;

        /// <summary>
        /// JsonIgnore keeps the session token and the pending callbacks out of the serialized
        /// provider configuration, unlike the public APP_ID, CP_ID and BUYO_KEY fields.
        /// </summary>
        [JsonIgnore]
        private string m_payload;

        [JsonIgnore]
        private Action<LoginSDKInfo, ResultEnum, Hashtable> m_initCallback;

        [JsonIgnore]
        private Action<LoginSDKInfo, ResultEnum, Hashtable> m_loginCallback;

        public HuaWeiLoginSDKInfo()
            : base(LoginSDKEnum.HuaWeiLoginSDKInfo)
        {
            this.AvailablePlatform = (int)BuildPlatform.Android;
            AvailableType = (int)EnvironmentEnum.Domestic;
        }

        public override string PTYPE
        {
            get
            {
                return "huawei";
            }
        }

        public override string PNAME
        {
            get
            {
                return "Huawei Account";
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

        /// <summary>
        /// Returns m_payload as it stands and does not read the data argument; after ClearSession
        /// the result is null.
        /// </summary>
        public override string GetToken(Hashtable data = null)
        {
            return this.m_payload;
        }

        public override void Login(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
        {
        }

        private void onLoginCallback(string uid, string token)
        {
        }

        public override void Bind(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
        {
        }

        public override void ClearSession()
        {
            this.m_userid = null;
            this.m_logined = false;
            this.m_payload = null;
        }

        public override bool VerifyLoginData(LoginData data)
        {
            // Returns false for a null provider map, a missing "huawei" key, an empty id on either
            // side, or ids that differ. Only an exact match with m_userid returns true.
            var dict = data.AccountData.ProviderData;
            if (dict == null)
            {
                return false;
            }

            if (dict.ContainsKey(this.PTYPE.ToLower()))
            {
                var data_id = dict[this.PTYPE].Id;
                if (string.IsNullOrEmpty(data_id) || string.IsNullOrEmpty(this.m_userid))
                {
                    return false;
                }

                if (this.m_userid == data_id)
                {
                    return true;
                }
            }

            return false;
        }

        private string ProcessPayload(string uid, string token)
        {
            // For uid "42" and token "abc" this yields {"accesstoken":"abc","uid":"42"}.
            return JsonConvert.SerializeObject(new Dictionary<string, string>
                    {
                        {"accesstoken", token},
                        {"uid", uid},
                    });
        }

        public override void LoginVerifyFinish(bool succeed)
        {
        }
    }
}
