using System.Collections.Generic;

namespace PELTARO
{
    /// <summary>Signs in with an SDK's token, making the account if the server has none for it.</summary>
    public class SignUpRequest : ClientRequest
    {
        public SignUpRequest(string ptype, string token)
            : base("/account/signup", new Dictionary<string, string> { { "ptype", ptype }, { "token", token } })
        {
        }
    }
}
