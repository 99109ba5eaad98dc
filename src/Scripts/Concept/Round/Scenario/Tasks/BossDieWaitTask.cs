/*
 * Wait task that finishes when the BossDie hook is called; start does nothing.
 */
namespace Brarorix.Concept.Round.Scenario.Tasks
{
    public class BossDieWaitTask : BaseWaitTask
    {
        public override void InitWaiting()
        {
        }

        public override void BossDie()
        {
            FinishWaiting();
        }
    }
}
