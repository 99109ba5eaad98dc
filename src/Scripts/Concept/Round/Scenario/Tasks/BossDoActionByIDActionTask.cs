/*
 * One-shot task that asks the boss manager to start the action with BossAcctionID; Count, default
 * -1, is passed on unchanged.
 */
using Brarorix.Concept.Round.Boss;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    public class BossDoActionByIDActionTask : BaseActionTask
    {
        public int BossAcctionID;
        public int Count = -1;

        public override void InitAction()
        {
            IBossManager bossManager = Context.GetBean<IBossManager>();
            bossManager.StartActionByID(BossAcctionID, Count);
        }
    }
}
