/*
 * Forwards events to a global tracker object under one fixed category, skipping each call while
 * that object is null.
 */
using UnityEngine;

namespace Brarorix.Concept.Global.Analytics
{
    public class GoogleAnalyticsAdapter : MonoBehaviour, IAnalyticsAdapter
    {
        public void Init()
        {
        }

        public void SendEvent(string eventName, string valueName, string value)
        {
            if (global::Analytics.gua != null)
            {
                // The value name and value are joined as "name.value" in the third argument, with
                // -1 as the numeric argument.
                global::Analytics.gua.sendEventHit("d-category", eventName, string.Format("{0}.{1}", valueName, value), -1);
            }
        }

        public void SendEvent(string eventName, string valueName, int value)
        {
            if (global::Analytics.gua != null)
            {
                // The integer is passed through as the numeric argument instead.
                global::Analytics.gua.sendEventHit("d-category", eventName, valueName, value);
            }
        }

        public void SendEvent(string eventName)
        {
            if (global::Analytics.gua != null)
            {
                global::Analytics.gua.sendEventHit("d-category", eventName, null, -1);
            }
        }
    }
}
