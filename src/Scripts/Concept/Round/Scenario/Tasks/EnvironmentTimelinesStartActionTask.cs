/*
 * One-shot task that hands its serialized playable directors to the environment manager's
 * PlayTimelines. It does not wait for them to finish.
 */
using Brarorix.Concept.Round.Environment;
using UnityEngine;
using UnityEngine.Playables;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    public class EnvironmentTimelinesStartActionTask : BaseActionTask
    {
        [SerializeField] 
        private PlayableDirector[] playableDirectors;

        public override void InitAction()
        {
            IEnvironmentManager environmentManager = Context.GetBean<IEnvironmentManager>();
            environmentManager.PlayTimelines(playableDirectors);
        }
    }
}
