using System;
using System.Collections.Generic;

namespace PELTARO
{
    /// <summary>
    /// The game's own phone-number screen for the SMS login SDK: the SDK opens it and answers its requests.
    /// </summary>
    public interface ILoginCustomUI
    {
        /// <summary>Zone code, phone number, and the answer "true"/"false" once the SMS code was (not) sent.</summary>
        event Action<string, string, Action<string>> RequestToken;
        /// <summary>Zone code, phone number and the code the player typed.</summary>
        event Action<string, string, string> Verify;
        event Action<Action<List<string>>> GetCountryCode;
        event Action Close;

        void Open();
    }
}
