/*
 * Wait task that finishes when the player reaches the final point of the route; start does
 * nothing.
 */
namespace Brarorix.Concept.Round.Scenario.Tasks
{
    public class PlayerMovingWaitTask : BaseWaitTask
    {
        public override void InitWaiting()
        {
        }

        public override void PlayerReachedFinalRoutePoint()
        {
            FinishWaiting();
        }
    }
}
