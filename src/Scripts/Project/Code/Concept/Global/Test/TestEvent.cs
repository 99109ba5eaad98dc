/*
 * An empty event type that tests raise and listen for by its class.
 */
namespace Brarorix.Concept.Common.Test
{
    public class TestEvent : BaseEvent
    {
    }
}
