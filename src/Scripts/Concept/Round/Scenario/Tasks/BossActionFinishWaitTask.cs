/*
 * Wait task that finishes when the boss reports its actions are done; it does nothing on start.
 */
namespace Brarorix.Concept.Round.Scenario.Tasks
{
    public class BossActionFinishWaitTask : BaseWaitTask
    {
        public override void InitWaiting()
        {
        }

        public override void BossFinishActions()
        {
            FinishWaiting();
        }
    }
}
