/*
 * Raised when the whole set of daily tasks has been replaced; it carries no data.
 */
using Brarorix.Concept.Common;

namespace Brarorix.Concept.Global.DailyTasks
{
    public class ActualDailyTasksChangedEvent: DailyTaskBaseEvent
    {
        
    }

}
