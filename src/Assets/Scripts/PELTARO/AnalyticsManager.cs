using System.Collections.Generic;

namespace PELTARO
{
    /// <summary>
    /// Analytics SDKs (sessions, events, purchases). No analytics service is linked into this build: the calls are
    /// accepted and nothing is sent.
    /// </summary>
    public class AnalyticsManager : SingletonMonoBehaviourClass<AnalyticsManager>
    {
        /// <summary>
        /// Every method here has an empty body, so callers get no result or error and nothing
        /// depends on the order of calls.
        /// </summary>
        public void Init(string channelId)
        {
        }

        public void StartSession()
        {
        }

        public void EndSession()
        {
        }

        public void LogUserData(int age, string gender, string userId, string appVersion)
        {
        }

        /// <summary>Logs an event to the given networks (all when the set is empty).</summary>
        public void LogEventWithData(string eventName, AMDictionary data, HashSet<GASDKEnum> networks)
        {
        }

        public void LogTransaction(string transactionId, string productId, double price, int virtualCurrency, int paymentType, string currencyCode)
        {
        }
    }
}
