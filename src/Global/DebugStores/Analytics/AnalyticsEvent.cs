/*
 * Marked Serializable so Unity can store an analytics event's names, type and value in inspector
 * fields.
 */
using System;

namespace Brarorix.Concept.Global.Analytics
{
    [Serializable]
    public class AnalyticsEvent
    {
        public string Name;

        public AnalyticsEventType Type;

        public string EventName;

        public string ValueName;
        public string Value;
    }
}
