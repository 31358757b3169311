/*
 * A ClientRequest posting the account id and provider type to /account/unbind; unlike binding, it
 * sends no token.
 */
using System.Collections.Generic;

namespace PELTARO
{
    /// <summary>Unbinds a sign-in provider from the account.</summary>
    public class UnbindSocialRequest : ClientRequest
    {
        public UnbindSocialRequest(string accountId, string ptype)
            : base("/account/unbind", new Dictionary<string, string> { { "accountId", accountId }, { "ptype", ptype } })
        {
        }
    }
}
