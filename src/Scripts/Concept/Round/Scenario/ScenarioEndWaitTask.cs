/*
 * Wait task that does nothing on start and finishes only when its ScenarioEnd hook is called.
 */
using Brarorix.Concept.Round.Scenario.Tasks;

namespace Brarorix.Concept.Round.Scenario
{
    public class ScenarioEndWaitTask : BaseWaitTask
    {
        public override void InitWaiting()
        {
        }

        public override void ScenarioEnd()
        {
            FinishWaiting();
        }
    }
}
