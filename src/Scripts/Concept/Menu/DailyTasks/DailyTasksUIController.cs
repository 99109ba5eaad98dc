/*
 * Drives the daily tasks popup. On open it draws the current tasks through the view and caches
 * whether a reward ad is ready. It then keeps the list in step with task change events and with
 * changes in ad readiness, which a slow update polls. The view calls IsTaskCanRunInMenu to choose
 * its buttons and sends clicks back to TaskActionClicked.
 */
using System;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Ads;
using Brarorix.Concept.Global.DailyTasks;
using Brarorix.Concept.Menu.Missions;
using Brarorix.Concept.Menu.Reward;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.DailyTasks
{
    [Singleton]
	public class DailyTasksUIController : BaseUIController, IDailyTasksUIController, IPostResolved
    {
        private const float drawActualTasksProcUpdateTime = 1f;

        [Inject] private IDailyTasksView view; 
        [Inject] private IDailyTasksManager dailyTasksManager;
        [Inject] private IRewardView rewardView;
        [Inject] private IMissionsUIController missionsUIController;
        [Inject] private IAdsManager adsManager;

        private SlowUpdateProc drawActualTasksProc;
        private bool adsCheckResult;

		public void PostResolved()
		{
            // Repaints only the progress of the task the event carries, and only while the popup
            // is open.
            dailyTasksManager.AddListener(new DailyTaskChangedEvent(),
                                          changeEvent => OnDailyTaskChanged((DailyTaskChangedEvent)changeEvent));

            // Rebuilds the whole list on a change event; OnActualTasksChanges also checks
            // IsOpened.
            dailyTasksManager.AddListener(new DailyTaskChangedEvent(),
                                 changeEvent => OnActualTasksChanges());
            
            // CheckADSSlowUpdate runs once per drawActualTasksProcUpdateTime period, driven from
            // FixedUpdate.
            drawActualTasksProc = new SlowUpdateProc(CheckADSSlowUpdate, drawActualTasksProcUpdateTime);
		}

        public override void OnOpen()
        {
            base.OnOpen();
            
            DrawActualTasks();

            // Cached after drawing, so the slow check redraws only when ad readiness differs from
            // what the fresh list was built with.
            adsCheckResult = adsManager.IsRewardReady();
        }

        public bool IsTaskCanRunInMenu(DailyTaskType taskType)
        {
            // Only WatchVideo can be started from the menu, and only while a reward ad is ready.
            // Every other type gets false, so the view hides its button until the task is
            // complete.
            switch (taskType)
            {
                case DailyTaskType.WatchVideo:
                    return adsManager.IsRewardReady();
                default:
                    return false;
            }
        }

        public void TaskActionClicked(DailyTask task)
        {
            if (task.IsComplete)
            {
                rewardView.OpenWithSingleReward(task.RewardType, task.RewardCount);
                dailyTasksManager.TakeTaskReward(task);
            }
            else
            {
                switch (task.TaskType)
                {
                    case DailyTaskType.WatchVideo:
                        missionsUIController.FreeGemsForVideoClick();
                        // Checks ad readiness at once instead of waiting for the next slow tick.
                        CheckADSSlowUpdate();
                        break;
                    default:
                        // Reached only by clicking an incomplete task of another type. The view
                        // hides that button, because IsTaskCanRunInMenu returns false for such
                        // types.
                        throw new Exception(string.Format("Not supported daily task type '{0}' for menu action.", task.TaskType));
                }
            }
        }

        private void FixedUpdate()
        {
            drawActualTasksProc.ProceedOnFixedUpdate();
        }

        private void DrawActualTasks()
        {
            var currentTasks = dailyTasksManager.GetCurrentTasks();
            view.DrawTasks(currentTasks);
        }

        private void OnDailyTaskChanged(DailyTaskChangedEvent changeEvent)
        {
            if (IsOpened)
            {
                view.RepaintTaskItemProgress(changeEvent.ChangedTask);
            }
        }

        private void OnActualTasksChanges()
        {
            if (IsOpened)
            {
                // DrawTasks adds each task to the view's dictionary with Add, so old items must be
                // released first or drawing the same tasks again would throw.
                view.DeInitTasks();
                DrawActualTasks();
            }
        }

        private void CheckADSSlowUpdate()
        {
            if (!IsOpened)
            {
                return;
            }

            var newAdsResult = adsManager.IsRewardReady();

            // Example: the popup opens with no ad ready (false). A later tick sees true, so the
            // list is redrawn and true is stored, and ticks stay quiet until readiness flips
            // again.
            if (adsCheckResult != newAdsResult)
            {
                OnActualTasksChanges();
                
                adsCheckResult = newAdsResult;
            }
        }
    }
}
