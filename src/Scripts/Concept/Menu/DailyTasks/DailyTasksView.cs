/*
 * Renders daily tasks as pooled DailyTaskItem objects under contentPlace and keeps a task-to-item
 * dictionary, so that single tasks can be repainted later. Within this class, items are created
 * only by DrawTasks and released only by DeInitTasks, which Close also calls. Clicks on items go
 * back to the controller through TaskActionClicked.
 */
using System.Collections.Generic;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global.DailyTasks;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.Localization;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.DailyTasks
{
	public class DailyTasksView :  BaseView, IDailyTasksView
    {
        [SerializeField] private RectTransform contentPlace;
        [SerializeField] private DailyTaskItem dailyTaskItemPrefab;

        [Inject] private IDailyTasksUIController controller; 
        [Inject] private IPoolManager poolManager; 
        [Inject] private ILocalizationManager localizationManager;
        [Inject] private IItemManager itemManager;

        private readonly Dictionary<DailyTask, DailyTaskItem> taskToItem = new Dictionary<DailyTask, DailyTaskItem>();

        #region BaseViewOverride
        public override void Close()
        {
            base.Close();

            DeInitTasks();
        }

        public override IUIController GetCurrrentController()
        {
            return controller;
        }

        public override ViewType GetViewType()
        {
            return ViewType.PopUp;
        }
        #endregion

        public void DrawTasks(DailyTask[] tasks)
        {
            for (var index = 0; index < tasks.Length; index++)
            {
                var task = tasks[index];
                var dailyTaskItem = poolManager.GetFromPool<DailyTaskItem>(dailyTaskItemPrefab);
                // SetParent keeps the world transform by default, so local scale and position are
                // reset for pooled items that may still hold values from earlier use.
                dailyTaskItem.transform.SetParent(contentPlace);
                dailyTaskItem.transform.localScale = Vector3.one;
                dailyTaskItem.transform.localPosition = Vector3.zero;
                var taskDescription = localizationManager.Translate(task.DescriptionKey);
                // The localized text is used as a format string, with CountTarget as {0}.
                taskDescription = string.Format(taskDescription, task.CountTarget);
                var taskRewardIcon = itemManager.GetItemConfig(task.RewardType).Icon;
                // Example: a reward of 3 of a type other than Money and Crystalls reads "x3",
                // while a reward of 100 Money reads "100".
                var taskReward = GetRewardPrefix(task.RewardType) + task.RewardCount;

                dailyTaskItem.InitItem(this, task, taskDescription, taskRewardIcon, taskReward);
                // Add throws on a task that is already present, so callers must run DeInitTasks
                // before drawing the same tasks again.
                taskToItem.Add(task, dailyTaskItem);
                RepaintTaskItemProgress(task);
            }
        }

        public void DeInitTasks()
        {
            foreach (var taskPair in taskToItem)
            {
                taskPair.Value.DeInit();
                poolManager.ReturnToPool(taskPair.Value);
            }
            
            taskToItem.Clear();
        }

        public void RepaintTaskItemProgress(DailyTask task)
        {
            // The indexer throws for a task that is not currently drawn; the controller only calls
            // this while the popup is open.
            var dailyTaskItem = taskToItem[task];

            var isPersentsVisible = !task.IsRewardTaken;
            // The button shows for a finished task so it can be claimed, or for a task the
            // controller can run from the menu. It never shows once the reward is taken.
            var isActionVisible = (task.IsComplete || controller.IsTaskCanRunInMenu(task.TaskType)) && !task.IsRewardTaken;
            var isRewardTaken = task.IsRewardTaken;

            // Example: progress 0.456 becomes Mathf.Round(45.6) = 46 and shows "46%". The last
            // argument is true only when progress is exactly 1.
            dailyTaskItem.RepaintPercentsText(isPersentsVisible, Mathf.Round(task.CurrentProgress * 100) + "%", task.CurrentProgress == 1f);
            dailyTaskItem.RepaintActionButton(isActionVisible, task.IsComplete);
            dailyTaskItem.SetRewardTakenStatus(isRewardTaken);
        }

        public void TaskActionClicked(DailyTask task)
        {
            controller.TaskActionClicked(task);
        }

        private string GetRewardPrefix(GoodsType rewardType)
        {
            switch (rewardType)
            {
                case GoodsType.Money:
                case GoodsType.Crystalls:
                    return string.Empty;
                default:
                    return "x";
            }
        }
    }

}
