/*
 * Declares pedestrian movement states and a pedestrian manager bean that also transmits hits and
 * exposes Init.
 */
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.Pedestrians
{
    public enum PedestrianState
    {
        Idle,
        Move,
        Run
    }

    public interface IPedestrianManager : IBean, IHitTransmitter
    {
        void Init();
    }
}
