/*
 * Contract for each analytics backend; AnalyticsManager calls Init once, then the string and
 * name-only send overloads.
 */
namespace Brarorix.Concept.Global.Analytics
{
    public interface IAnalyticsAdapter
    {
        void Init();
        void SendEvent(string eventName, string valueName, string value);
        void SendEvent(string eventName, string valueName, int value);
        void SendEvent(string eventName);
    }
}
