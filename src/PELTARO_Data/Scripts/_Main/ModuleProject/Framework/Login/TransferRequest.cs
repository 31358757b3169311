using System.Collections.Generic;

namespace PELTARO
{
    /// <summary>Moves the account onto the account a transfer token stands for.</summary>
    public class TransferRequest : ClientRequest
    {
        public TransferRequest(string accountId, string token)
            : base("/account/transfer", new Dictionary<string, string> { { "accountId", accountId }, { "token", token } })
        {
        }
    }
}
