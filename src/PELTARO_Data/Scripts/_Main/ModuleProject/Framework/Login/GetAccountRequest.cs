/*
 * A ClientRequest posting only the account id to /account/get; the account comes back through
 * returnData.
 */
using System.Collections.Generic;

namespace PELTARO
{
    /// <summary>Fetches an account by id.</summary>
    public class GetAccountRequest : ClientRequest
    {
        public GetAccountRequest(string accountId)
            : base("/account/get", new Dictionary<string, string> { { "accountId", accountId } })
        {
        }
    }
}
