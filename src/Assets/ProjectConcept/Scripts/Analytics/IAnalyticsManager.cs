namespace Brarorix.Concept.Global.Analytics
{
    public interface IAnalyticsManager
    {
        void SendEvent(AnalyticsEventType type);

        void SendEvent(AnalyticsEventType type, string eventValue);

        void SendEventReliable(AnalyticsEventType type);

        void SendEventReliable(AnalyticsEventType type, string eventValue);
    }
}
