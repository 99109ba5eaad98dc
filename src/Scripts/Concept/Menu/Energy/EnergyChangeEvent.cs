/*
 * Event raised by EnergyManager, carrying the energy count left after each clamped change.
 */
using Brarorix.Concept.Common;

namespace Brarorix.Concept.Menu.Energy
{
    public class EnergyChangeEvent : BaseEvent
    {
        public int EnergyCount;
    }
}
