/*
 * Wait task that finishes when the boss reaches the final point of its route; start does nothing.
 */
namespace Brarorix.Concept.Round.Scenario.Tasks
{
    public class BossMovingWaitTask : BaseWaitTask
    {
        public override void InitWaiting()
        {
        }

        public override void BossReachedFinalRoutePoint()
        {
            FinishWaiting();
        }
    }
}
