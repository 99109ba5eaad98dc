namespace Brarorix.Concept.Common
{
    /// <summary>
    /// Base of the events that the managers raise; listeners are keyed by the event's class.
    /// </summary>
    public class BaseEvent
    {
    }
}
