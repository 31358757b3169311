/*
 * Registers a login provider with the type tag "douyu". It is limited to Android builds in the
 * domestic environment and has verification forced. Its Init, Login and Bind overrides pass
 * straight through to the LoginSDKInfo base, so the whole login flow for this provider comes from
 * the base class.
 */
using System;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

namespace PELTARO
{
    [System.Serializable]
    public class DouYuLoginSDKInfo : LoginSDKInfo
    {
        public DouYuLoginSDKInfo()
            : base(LoginSDKEnum.DouYuLoginSDKInfo)
        {
            // Both availability fields hold enum values cast to int: here a single Android
            // platform and the domestic environment.
            this.AvailablePlatform = (int)BuildPlatform.Android;
            AvailableType = (int)EnvironmentEnum.Domestic;
        }

        //@Overrides
        public override string PTYPE
        {
            get
            {
                return "douyu";
            }
        }

        public override bool ForceVerify
        {
            get
            {
                return true;
            }
        }

        internal override void Init(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
        {
            base.Init(data, cb);
        }

        public override void Login(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
        {
            base.Login(data, cb);
        }

        public override void Bind(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
        {
            base.Bind(data, cb);
        }
    }
}
