/*
 * Daily task contract: it lists current tasks, pays rewards and offers DailyTaskBaseEvent
 * listeners. It also takes progress reports matching each DailyTaskType, with energy reported as a
 * count.
 */
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.DailyTasks;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.DailyTasks
{
    public interface IDailyTasksManager: IBean, IEventController<DailyTaskBaseEvent>
    {
        DailyTask[] GetCurrentTasks();

        void TakeTaskReward(DailyTask task);

        bool IsHaveUntakedReward();
        void VideoWatched();
        void EnergySpend(int count);
        void EnemyKilled();
        void MakeHeadshot();
    }
}
