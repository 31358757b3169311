/*
 * Declares the "ysdk" login provider for Android in the domestic environment, with a fixed display
 * name. Verification is not forced and AlterSave is off. Init is overridden with an empty body, so
 * the base Init does not run.
 */
using System;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

namespace PELTARO
{
    [System.Serializable]
    public class YsdkLoginSDKInfo : LoginSDKInfo
    {
        public YsdkLoginSDKInfo()
            : base(LoginSDKEnum.YsdkLoginSDKInfo)
        {
            this.AvailablePlatform = (int)BuildPlatform.Android;
            AvailableType = (int)EnvironmentEnum.Domestic;
        }

        #region Implement interface SDKinfo

        public override string PTYPE
        {
            get
            {
                return "ysdk";
            }
        }

        public override string PNAME
        {
            get
            {
                return "应用宝";
            }
        }

        public override bool ForceVerify
        {
            get
            {
                return false;
            }
        }

        public override bool AlterSave
        {
            get
            {
                return false;
            }
        }

        internal override void Init(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
        {
        }

        #endregion


        public override Hashtable GetExtraData()
        {
            // Returns null rather than an empty table, so any caller of GetExtraData for this
            // provider has to handle a null Hashtable.
            return null;
        }
    }
}
