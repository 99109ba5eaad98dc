/*
 * Common base type for daily task events, used as the event controller's type parameter.
 */
using Brarorix.Concept.Common;

namespace Brarorix.Concept.Global.DailyTasks
{
    public abstract class DailyTaskBaseEvent:BaseEvent
    {
    }
}
