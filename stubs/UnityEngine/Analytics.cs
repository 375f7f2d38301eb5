// Stand-in for Unity Analytics (UnityEngine.Analytics) and the assertion namespace
// (UnityEngine.Assertions): a custom event is printed, nothing is sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Host.Print("[analytics] " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>Only the namespace is used (UIMoreManager's using).</summary>
    public static class Assert
    {
    }
}
