using System.Collections.Generic;

/// <summary>
/// An account as the login server keeps it: its id and the sign-in providers bound to it, by SDK PTYPE in lower case.
/// </summary>
public class _accountDBTable_
{
    public string AccountId;
    public Dictionary<string, Provider> ProviderData;

    public class Provider
    {
        /// <summary>The user id at the provider.</summary>
        public string Id;
        public Dictionary<string, string> Extra;
    }
}
