using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace PELTARO
{
    /// <summary>
    /// A call to the login server: Request() posts the arguments (and the app id) as JSON to
    /// ClientProtocolHelper.serverUrl + api. The answer is JSON {"code": "success" or a ReturnCode name,
    /// "account": the account, "token": a transfer token}. Without network the call ends with the WWW error as returnInfo.
    /// </summary>
    public abstract class ClientRequest
    {
        private readonly string m_api;
        private readonly Dictionary<string, string> m_args;
        private WWW m_www;
        private bool m_done;
        protected JObject m_answer;

        public bool IsSuccess { get; private set; }
        public string returnInfo { get; private set; }
        public _accountDBTable_ returnData { get; private set; }

        protected ClientRequest(string api, Dictionary<string, string> args)
        {
            m_api = api;
            m_args = args;
        }

        public void Request()
        {
            m_args["appId"] = ClientProtocolHelper.appId;
            m_www = new WWW(ClientProtocolHelper.serverUrl + m_api, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(m_args)));
        }

        public bool IsDone
        {
            get
            {
                if (!m_done && m_www != null && m_www.isDone)
                {
                    m_done = true;
                    if (!string.IsNullOrEmpty(m_www.error))
                    {
                        returnInfo = m_www.error;
                    }
                    else
                    {
                        m_answer = JObject.Parse(m_www.text);
                        returnInfo = (string)m_answer["code"];
                        IsSuccess = returnInfo == LoginInfoCode.SUCCESS;
                        JToken account = m_answer["account"];
                        returnData = account == null ? null : account.ToObject<_accountDBTable_>();
                    }
                }
                return m_done;
            }
        }
    }
}
