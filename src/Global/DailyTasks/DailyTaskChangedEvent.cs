/*
 * Raised when one task's progress or reward state changes, and carries that task.
 */
using Brarorix.Concept.Common;

namespace Brarorix.Concept.Global.DailyTasks
{
    public class DailyTaskChangedEvent: DailyTaskBaseEvent
    {
        public DailyTask ChangedTask;
    }

}
