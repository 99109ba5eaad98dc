/*
 * Daily tasks view: draws an array of tasks, tears them down, repaints one task's progress and
 * forwards a task's action click.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.DailyTasks;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.DailyTasks
{
    public interface IDailyTasksView : IView, IBean
    {
        void DrawTasks(DailyTask[] tasks);

        void DeInitTasks();

        void RepaintTaskItemProgress(DailyTask task);

        void TaskActionClicked(DailyTask task);
    }
}
