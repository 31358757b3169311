using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PELTARO
{
    /// <summary>
    /// The SMS (phone number) sign-in SDK: it opens the game's custom UI and checks the code with the SMS service.
    /// The service cannot be reached from this build (no network): no code is sent and no number is verified, so the
    /// player stays signed out.
    /// </summary>
    public class SMSsdkController : SingletonMonoBehaviourClass<SMSsdkController>
    {
        private const string SESSION_KEY = "SMSSDK_SESSION";

        private bool m_inited;
        private string m_token;
        private ILoginCustomUI m_customUI;
        private Action<bool, Hashtable> m_loginCallback;

        public bool Init(string key, string secret)
        {
            m_inited = !string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(secret);
            m_token = PlayerPrefs.GetString(SESSION_KEY, null);
            return m_inited;
        }

        public void SetCustomUI(ILoginCustomUI ui)
        {
            if (m_customUI != null)
            {
                m_customUI.RequestToken -= onRequestToken;
                m_customUI.Verify -= onVerify;
                m_customUI.GetCountryCode -= onGetCountryCode;
                m_customUI.Close -= onClose;
            }
            m_customUI = ui;
            m_customUI.RequestToken += onRequestToken;
            m_customUI.Verify += onVerify;
            m_customUI.GetCountryCode += onGetCountryCode;
            m_customUI.Close += onClose;
        }

        /// <summary>Asks the player for a verified phone number: callback(succeed, data).</summary>
        public void GetLoginData(Action<bool, Hashtable> callback)
        {
            if (!m_inited || m_customUI == null)
            {
                callback(false, null);
                return;
            }
            m_loginCallback = callback;
            m_customUI.Open();
        }

        public string GetToken()
        {
            return m_token;
        }

        public void SaveSession()
        {
            PlayerPrefs.SetString(SESSION_KEY, m_token);
            PlayerPrefs.Save();
        }

        public void ClearSession()
        {
            m_token = null;
            PlayerPrefs.DeleteKey(SESSION_KEY);
            PlayerPrefs.Save();
        }

        private void onRequestToken(string zone, string phone, Action<string> result)
        {
            result("false");
        }

        private void onVerify(string zone, string phone, string code)
        {
            finishLogin();
        }

        private void onGetCountryCode(Action<List<string>> result)
        {
            result(new List<string>());
        }

        private void onClose()
        {
            finishLogin();
        }

        /// <summary>The number could not be verified: the login ends unsigned.</summary>
        private void finishLogin()
        {
            Action<bool, Hashtable> callback = m_loginCallback;
            m_loginCallback = null;
            if (callback != null)
            {
                callback(false, null);
            }
        }
    }
}
