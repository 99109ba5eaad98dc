/*
 * Sends each event as a custom event whose name encodes every field, with an empty data
 * dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace Brarorix.Concept.Global.Analytics
{
    public class UnityAnalyticsAdapter : MonoBehaviour, IAnalyticsAdapter
    {
        /// <summary>
        /// Joins the fields into one name: "gm", "Played" and "10sec" become "gm_Played_10sec".
        /// </summary>
        private const string Separator = "_";

        public void Init()
        {
        }

        public void SendEvent(string eventName, string valueName, string value)
        {
            UnityEngine.Analytics.AnalyticsEvent.Custom(eventName + Separator + valueName + Separator + value, new Dictionary<string, object>());
        }

        public void SendEvent(string eventName, string valueName, int value)
        {
            // String concatenation turns the integer into text.
            UnityEngine.Analytics.AnalyticsEvent.Custom(eventName + Separator + valueName + Separator + value, new Dictionary<string, object>());
        }

        public void SendEvent(string eventName)
        {
            UnityEngine.Analytics.AnalyticsEvent.Custom(eventName, new Dictionary<string, object>());
        }
    }
}
