using System;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PELTARO
{
    /// <summary>
    /// Client of the redeem-code service (the "redeem" cloud function of the Parse-like servers): looks a code up in a
    /// table ("SaveData": save-transfer codes, "Redeem": gift codes) and uses it up; a code works once. Callbacks get
    /// (used before, content, error): error is the service's ("error: code not found", ...) or null.
    /// </summary>
    public class RedeemTool : SingletonMonoBehaviourClass<RedeemTool>
    {
        private const int LEANCLOUD_CONFIG = 3;

        /// <summary>Looks the code up on the current server without using it.</summary>
        public void RawRedeem(string table, string code, Action<bool, string, string> callback)
        {
            call(UniParse.Instance.SERVER_URL, table, code, null, false, callback);
        }

        /// <summary>Uses the code up for the device on the current server.</summary>
        public void Redeem(string table, string code, Action<bool, string, string> callback, string deviceId)
        {
            call(UniParse.Instance.SERVER_URL, table, code, deviceId, true, callback);
        }

        /// <summary>Uses the code up for the device on the LeanCloud server.</summary>
        public void RedeemFromLeanCloud(string table, string code, Action<bool, string, string> callback, string deviceId)
        {
            call(UniParse.Instance.GetServerUrl(LEANCLOUD_CONFIG), table, code, deviceId, true, callback);
        }

        /// <summary>Uses the code up on the current server: callback(true) if it was unused and now is used.</summary>
        public void MakeAsUsed(string table, string code, Action<bool> callback)
        {
            call(UniParse.Instance.SERVER_URL, table, code, null, true, (used, content, error) => callback(error == null && !used));
        }

        private void call(string server, string table, string code, string deviceId, bool use, Action<bool, string, string> callback)
        {
            JObject request = new JObject { { "table", table }, { "code", code }, { "deviceId", deviceId }, { "use", use } };
            UniParse.Instance.Call(server + "/functions/redeem", Encoding.UTF8.GetBytes(request.ToString(Formatting.None)), (answer, error) =>
            {
                if (error != null)
                {
                    callback(false, null, error);
                    return;
                }
                JToken result = answer["result"];
                callback((bool)result["used"], (string)result["content"], null);
            });
        }
    }
}
