// Stand-in for UnityEngine.Analytics.AnalyticsEvent and AnalyticsResult (the Unity engine and its Analytics service
// are not on these machines): a custom event is written to the log (Debug.Log) instead of being sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok = 0
    }

    public static class AnalyticsEvent
    {
        public static AnalyticsResult Custom(string customEventName, IDictionary<string, object> eventData = null)
        {
            string data = eventData == null || eventData.Count == 0
                ? ""
                : " {" + string.Join(", ", eventData.Select(entry => entry.Key + ": " + entry.Value)) + "}";
            Debug.Log("Analytics event: " + customEventName + data);
            return AnalyticsResult.Ok;
        }
    }
}
