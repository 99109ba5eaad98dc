
namespace Brarorix.Concept.Global.Analytics
{
    internal interface IAnalyticsAdapter
    {
        void Init();
        void SendEvent(string eventName, string valueName, string value);
        void SendEvent(string eventName, string valueName, int value);
        void SendEvent(string eventName);
    }
}
