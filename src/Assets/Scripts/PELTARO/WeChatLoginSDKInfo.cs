/*
 * Declares the "wechat" login provider for Android in the domestic environment, with verification
 * forced. Init is overridden with an empty body, so the base Init does not run. Login and Bind
 * defer to the LoginSDKInfo base.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using System.Xml.Serialization;
using System;

namespace PELTARO
{
    [System.Serializable]
    public class WeChatLoginSDKInfo : LoginSDKInfo
    {
        public WeChatLoginSDKInfo()
            : base(LoginSDKEnum.WeChatLoginSDKInfo)
        {
            this.AvailablePlatform = (int)BuildPlatform.Android;
            AvailableType = (int)EnvironmentEnum.Domestic;
        }

        #region Implement interface SDKinfo

        //@Overrides
        public override string PTYPE
        {
            get
            {
                return "wechat";
            }
        }

        public override bool ForceVerify
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The body is empty and does not call base.Init, so this override never invokes the
        /// callback passed to it.
        /// </summary>
        internal override void Init(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
        {
        }

        public override void Login(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
        {
            base.Login(data, cb);
        }

        public override void Bind(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
        {
            base.Bind(data, cb);
        }

        #endregion
    }
}
