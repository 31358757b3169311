/*
 * A test login provider that reports type "fake", forces verification and rejects every login data
 * check. Its Init, Login and Bind overrides are empty, so unlike the base class they never invoke
 * the callback.
 */
using System.Collections;
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace PELTARO {
	public class DummyLoginSDKInfo : LoginSDKInfo
	{
		public DummyLoginSDKInfo()
			: base(LoginSDKEnum.DummyLoginSDKInfo)
		{
            this.AvailablePlatform = 3;
            AvailableType = (int)EnvironmentEnum.Domestic;
		}

        public override string PTYPE
        {
            get
            {
                return "fake";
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
        public override string PNAME
        {
            get
            {
                return "测试账号";
            }
        }

        /// <summary>
        /// This empty override never calls cb, so a caller that waits on the callback gets no
        /// result from this provider.
        /// </summary>
        internal override void Init(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
        {
        }

        public override void Login(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
        {
        }

        public override void Bind(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
        {
        }

        public override void ClearSession()
        {

        }

        /// <summary>
        /// Since ForceVerify is true, any login data verified through this provider fails.
        /// </summary>
        public override bool VerifyLoginData(LoginData data)
        {
            return false;
        }
	}
}
