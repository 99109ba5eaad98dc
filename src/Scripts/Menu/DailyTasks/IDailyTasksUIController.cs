/*
 * UI controller bean that says whether a DailyTaskType can run in the menu and handles a task's
 * action click.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.DailyTasks;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.DailyTasks
{
    public interface IDailyTasksUIController : IUIController, IBean
    {
        bool IsTaskCanRunInMenu(DailyTaskType taskType);
        void TaskActionClicked(DailyTask task);
    }
}
