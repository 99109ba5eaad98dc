/*
 * Declares a scenario task: initialised with a context, flagged instant or not, and disabled.
 */
using Brarorix.Concept.Round.Scenario;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    public interface IBaseTask
    {
        void InitTask(InjectroContext context);
        bool IsInstantTask();
        void DisableTask();
    }
}
