/*
 * Wraps the bind call: the constructor fills the account id, provider type and token that
 * ClientRequest posts to /account/bind.
 */
using System.Collections.Generic;

namespace PELTARO
{
    /// <summary>Binds a sign-in provider to the account.</summary>
    public class BindSocialRequest : ClientRequest
    {
        public BindSocialRequest(string accountId, string ptype, string token)
            : base("/account/bind", new Dictionary<string, string> { { "accountId", accountId }, { "ptype", ptype }, { "token", token } })
        {
        }
    }
}
