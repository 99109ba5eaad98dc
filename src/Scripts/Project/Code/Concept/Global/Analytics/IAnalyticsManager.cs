/*
 * Contract for sending analytics events by AnalyticsEventType, with or without a string value, in
 * plain and Reliable variants. Implementations must also provide IPostResolved.
 */
using Brarorix.Concept.Common;
using Brarorix.Injectro.Core;
using UnityEngine.Analytics;
using UnityEngine;
using UnityEngine.Serialization;

namespace Brarorix.Concept.Global.Analytics
{
    public interface IAnalyticsManager: IPostResolved, IBean
    {
        void SendEvent(AnalyticsEventType type);
        
        void SendEvent(AnalyticsEventType type, string eventValue);
        
        void SendEventReliable(AnalyticsEventType type);
        
        void SendEventReliable(AnalyticsEventType type, string eventValue);
    }
}
