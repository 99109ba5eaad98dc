/*
 * Base for one-shot tasks: InitTask stores the context, activates the task's object, runs
 * InitAction and deactivates the object again. IsInstantTask returns true, so the scenario manager
 * never keeps these tasks in a wait list.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    public abstract class BaseActionTask : MonoBehaviour, IBaseTask
    {
        protected InjectroContext Context;
        public void InitTask(InjectroContext injectroContext)
        {
            Context = injectroContext;
            gameObject.SetActive(true);
            InitAction();
            DisableTask();
        }

        public bool IsInstantTask()
        {
            return true;
        }

        public void DisableTask()
        {
            gameObject.SetActive(false);
        }

        public abstract void InitAction();
    }
}
