/*
 * Base for tasks that hold a step or the round open until some gameplay hook calls FinishWaiting.
 * That call reports to the scenario manager, which disables the task's list and acts on
 * GoodWaitCondition. The gameplay hooks are empty by default; subclasses override the ones they
 * wait on.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    public abstract class BaseWaitTask : MonoBehaviour, IBaseTask, IGameplayEvents
    {
        /// <summary>
        /// True lets the scenario continue, or win for a global task, when the wait ends; false
        /// makes the round lose.
        /// </summary>
        [Header("True - продолжить/победить после окончания ожидания", order = 0)]
        [Header("False - проиграть после окончания ожидания", order = 1)]
        public bool GoodWaitCondition = true;
        
        protected bool IsWorking;
        protected InjectroContext Context;
        private IScenarioManager scenarioManager;

        /// <summary>
        /// IsWorking is set before InitWaiting runs, so a subclass that finishes during init still
        /// gets reported.
        /// </summary>
        public void InitTask(InjectroContext injectroContext)
        {
            Context = injectroContext;
            scenarioManager = Context.GetBean<IScenarioManager>();
            gameObject.SetActive(true);
            IsWorking = true;
            InitWaiting();
        }

        public bool IsInstantTask()
        {
            return false;
        }

        /// <summary>
        /// Only clears IsWorking; unlike action tasks, the GameObject stays active, so subclass
        /// Update methods keep being called.
        /// </summary>
        public virtual void DisableTask()
        {
            IsWorking = false;
        }

        /// <summary>
        /// Reports only while working, so calls after the task has been disabled are ignored.
        /// </summary>
        public virtual void FinishWaiting()
        {
            if (IsWorking)
            {
                scenarioManager.WaitTaskFinished(this);
            }
        }

        public void MoneyCollected(int count)
        {
        }

        public virtual void EnemyKilled(string enemyType)
        {
        }

        public virtual void HeadshotPerformed(string enemyType)
        {
        }

        public virtual void PlayerHPChanged(float newValue)
        {
        }

        public virtual void PlayerDie()
        {
        }

        public virtual void PlayerReachedFinalRoutePoint()
        {
        }

        public virtual void BossDie()
        {
        }

        public virtual void BossReachedFinalRoutePoint()
        {
        }

        public virtual void ScenarioEnd()
        {
        }

        public virtual void BossFinishActions()
        {
        }

        public abstract void InitWaiting();
    }
}
