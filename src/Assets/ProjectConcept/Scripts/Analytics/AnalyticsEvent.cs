using System;

namespace Brarorix.Concept.Global.Analytics
{
	[Serializable]
	public class AnalyticsEvent
	{
		public AnalyticsEventType Type;
		public string EventName;
		public string ValueName;
		public string Value;
	}
}
