/*
 * Defines the base login provider, which subclasses override to add real behaviour. By default it
 * reports not logged in, no type, no name and no token, and it accepts any login data. Init, Login
 * and Bind report Failed through the callback at once, so a subclass that does not override them
 * still completes its caller's flow.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using System;
using PELTARO;

namespace PELTARO
{
    [System.Serializable]
    public class LoginSDKInfo : BaseSDKInfo<LoginSDKEnum>
    {
        /// <summary>
        /// Runtime session state is marked JsonIgnore, so Newtonsoft.Json leaves it out when it
        /// serializes the info object.
        /// </summary>
        [JsonIgnore]
        protected bool m_logined = false;
        [JsonIgnore]
        protected string m_userid;
        public LoginSDKInfo(LoginSDKEnum sdkenum, bool active = false) : base(sdkenum, active)
        {

        }

        [JsonIgnore]
        public virtual bool Logined
        {
            get { return m_logined; }
        }

        [JsonIgnore]
        public virtual bool ForceVerify
        {
            get { return false; }
        }

        [JsonIgnore]
        public virtual string PTYPE
        {
            get { return null; }
        }

		[JsonIgnore]
		public virtual string PNAME
		{
			get { return null; }
		}

        [JsonIgnore]
        public virtual bool AlterSave
        {
            get { return false; }
        }

        public virtual string GetToken(Hashtable data = null)
        {
            return null;
        }

        /// <summary>
        /// The data argument is ignored here, and the PTYPE property is returned instead. A
        /// subclass that overrides only PTYPE still gets a value from this method.
        /// </summary>
        public virtual string GetPTYPE(Hashtable data = null)
        {
            return this.PTYPE;
        }

        public virtual void ClearSession()
        {
        }

        /// <summary>
        /// Logout only delegates to ClearSession, so overriding ClearSession changes what logging
        /// out does.
        /// </summary>
        public virtual void Logout()
        {
            ClearSession();
        }

        /// <summary>
        /// Verifies the login data.
        /// </summary>
        /// <returns><c>true</c>, if login data was verifyed, <c>false</c> otherwise.</returns>
        /// <param name="data">Data.</param>
        public virtual bool VerifyLoginData(LoginData data)
        {
            return true;
        }

        public virtual bool IsUseSDKexit()
        {
            return false;
        }

        public virtual void SDKonApplicationQuit()
        {

        }

        internal virtual void Init(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
        {
            // The callback runs synchronously, before Init returns, with this instance, Failed and
            // null extra data.
            cb(this, ResultEnum.Failed, null);
        }

        public virtual void Login(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
        {
            cb(this, ResultEnum.Failed, null);
        }

        public virtual void Bind(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
        {
            cb(this, ResultEnum.Failed, null);
        }

        public virtual void SetOption(Hashtable data)
        {
        }

        public virtual Hashtable GetExtraData()
        {
            // A new empty table is built on each call, so entries a caller adds never reach other
            // callers.
            return new Hashtable();
        }

        public virtual void LoginVerifyFinish(bool succeed)
        {
        }
    }
}
