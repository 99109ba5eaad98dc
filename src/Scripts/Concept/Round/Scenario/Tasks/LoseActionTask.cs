/*
 * One-shot task that makes the scenario manager lose the round at once.
 */
namespace Brarorix.Concept.Round.Scenario.Tasks
{
    public class LoseActionTask : BaseActionTask
    {
        public override void InitAction()
        {
            IScenarioManager scenarioManager = Context.GetBean<IScenarioManager>();
            scenarioManager.Lose();
        }
    }
}
