/*
 * Wait task that finishes when the PlayerDie hook is called; start does nothing.
 */
namespace Brarorix.Concept.Round.Scenario.Tasks
{
    public class PlayerDieWaitTask : BaseWaitTask
    {
        public override void InitWaiting()
        {
        }

        public override void PlayerDie()
        {
            FinishWaiting();
        }
    }
}
