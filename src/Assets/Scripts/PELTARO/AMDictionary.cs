using System.Collections.Generic;

namespace PELTARO
{
    /// <summary>Properties of an analytics event (AnalyticsManager.LogEventWithData).</summary>
    public class AMDictionary : Dictionary<string, object>
    {
    }
}
