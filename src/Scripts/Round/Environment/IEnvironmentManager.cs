/*
 * Environment bean that transmits hits, initialises environment objects and plays an array of
 * PlayableDirector timelines.
 */
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;
using UnityEngine.Playables;

namespace Brarorix.Concept.Round.Environment
{
	public interface IEnvironmentManager : IBean, IHitTransmitter
    {
        void InitEnvironmentObjects();
        void PlayTimelines(PlayableDirector[] playableDirectors);
    }
}
