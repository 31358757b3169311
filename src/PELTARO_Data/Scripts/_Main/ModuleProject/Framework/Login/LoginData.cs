/*
 * Holds the signed-in account in memory and in PlayerPrefs under LoginManager.DATA_KEY.
 * LoadAccountData builds an instance from the saved JSON, SetAccountData and ClearAccountData
 * change only memory, and SaveAccount writes the account back or deletes the key. Provider lookups
 * map a LoginSDKEnum to its SDK info's PTYPE, lower-cased, and look that up in ProviderData, so an
 * SDK counts as bound only if its info exists and that key is present.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace PELTARO
{
    /// <summary>
    /// The signed-in account as the login server returned it (null when signed out), kept in PlayerPrefs.
    /// </summary>
    public class LoginData
    {
        public _accountDBTable_ AccountData { get; private set; }

        public static LoginData LoadAccountData()
        {
            LoginData data = new LoginData();
            // A missing key gives the empty string, which leaves AccountData null, the signed-out
            // state.
            string json = PlayerPrefs.GetString(LoginManager.DATA_KEY, string.Empty);
            if (!string.IsNullOrEmpty(json))
            {
                data.AccountData = JsonConvert.DeserializeObject<_accountDBTable_>(json);
            }
            return data;
        }

        public void SaveAccount()
        {
            if (AccountData == null)
            {
                // A null account deletes the key, so the next LoadAccountData reads signed out
                // instead of stale data.
                PlayerPrefs.DeleteKey(LoginManager.DATA_KEY);
            }
            else
            {
                PlayerPrefs.SetString(LoginManager.DATA_KEY, JsonConvert.SerializeObject(AccountData));
            }
            PlayerPrefs.Save();
        }

        public void SetAccountData(_accountDBTable_ data)
        {
            AccountData = data;
        }

        public void ClearAccountData()
        {
            AccountData = null;
        }

        /// <summary>PTYPEs (lower case) of the providers bound to the account.</summary>
        public List<string> GetAllAuthedSDKType()
        {
            if (AccountData == null || AccountData.ProviderData == null)
            {
                return new List<string>();
            }
            // Returns a copy of the keys, so callers can change the list without touching the
            // account.
            return new List<string>(AccountData.ProviderData.Keys);
        }

        public bool IsSDKauthed(LoginSDKEnum sdk)
        {
            return getProvider(sdk) != null;
        }

        /// <summary>The user id of that SDK bound to the account, or null.</summary>
        public string GetSDKauthUserId(LoginSDKEnum sdk)
        {
            _accountDBTable_.Provider provider = getProvider(sdk);
            return provider == null ? null : provider.Id;
        }

        private _accountDBTable_.Provider getProvider(LoginSDKEnum sdk)
        {
            if (AccountData == null || AccountData.ProviderData == null)
            {
                return null;
            }
            LoginSDKInfo info = LoginManager.instance.GetSDKInfo(sdk);
            _accountDBTable_.Provider provider;
            // Keys are matched on the lower-cased PTYPE; for example, a PTYPE "ABC" is looked up
            // as "abc".
            if (info == null || !AccountData.ProviderData.TryGetValue(info.PTYPE.ToLower(), out provider))
            {
                return null;
            }
            return provider;
        }
    }
}
