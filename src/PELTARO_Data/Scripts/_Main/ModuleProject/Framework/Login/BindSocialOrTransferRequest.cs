using System.Collections.Generic;

namespace PELTARO
{
    /// <summary>
    /// Binds a sign-in provider to the account; if the provider already has an account, the server answers a
    /// transfer token (returnToken) for it instead.
    /// </summary>
    public class BindSocialOrTransferRequest : ClientRequest
    {
        public BindSocialOrTransferRequest(string accountId, string ptype, string token, string mainType)
            : base("/account/bindortransfer", new Dictionary<string, string> { { "accountId", accountId }, { "ptype", ptype }, { "token", token }, { "mainType", mainType } })
        {
        }

        public string returnToken
        {
            get { return m_answer == null ? null : (string)m_answer["token"]; }
        }
    }
}
