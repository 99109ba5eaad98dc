/*
 * Event type for a change in player HP; it adds no data of its own.
 */
using Brarorix.Concept.Common;

namespace Brarorix.Concept.Round.Player
{
    public class PlayerHPChangedEvent : BaseEvent
    {
    }
}
