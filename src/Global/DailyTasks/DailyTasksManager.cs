/*
 * Keeps the current day's tasks: PostResolved either restores the saved set or copies new tasks
 * from the database when the last refresh fell on an earlier calendar day. Gameplay hooks add
 * progress to every task of a matching type through an index built by SortTasks. Each change
 * raises an event and saves the whole array. A periodic check driven from FixedUpdate replaces the
 * set when the day rolls over.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.DailyTasks
{
    [Singleton]
    [PostResolveDependency(typeof(IPreferenceManager))]
    public class DailyTasksManager : MonoBehaviour, IDailyTasksManager, IPostResolved
    {
        /// <summary>
        /// Period handed to the timer that checks for a new day.
        /// </summary>
        private const float CheckRelevancePeriod=60;
        private const string LAST_DAILY_TASKS_KEY="LastDailyTasksKey";
        private const string LAST_REFRESH_DAILY_TASKS = "LastRefreshDailyTasks";
        [SerializeField]
        private DailyTasksDatabase database;
        [Inject]
        private ITimeManager timeManager;
        [Inject]
        private IPreferenceManager preferenceManager;
        [Inject]
        private IGoodsManager goodsManager;
        [Inject]
        private ILoadSceneManager loadSceneManager;
        
        private DailyTask[] currentTasks;
        private SlowUpdateProc slowUpdateProc;
        private DateTime lastRefreshTime;
        private EventController<DailyTaskBaseEvent> eventController;
        /// <summary>
        /// Built by SortTasks; its lists hold the same instances as currentTasks, so progress added
        /// through the index is what gets saved.
        /// </summary>
        private readonly Dictionary<DailyTaskType, List<DailyTask>> typeToTasks=new Dictionary<DailyTaskType, List<DailyTask>>();
        
        /// <summary>
        /// Compares calendar dates only: a refresh at 23:50 is overdue at 00:05 the next day.
        /// </summary>
        private bool IsTasksOverdue => GetCurrentDateTime().Date != lastRefreshTime.Date;

        public void PostResolved()
        {
            eventController = new EventController<DailyTaskBaseEvent>(loadSceneManager,true);

            // The default of yesterday makes a first launch overdue, which loads fresh tasks.
            lastRefreshTime = preferenceManager.LoadValue(LAST_REFRESH_DAILY_TASKS, DateTime.Now.AddDays(-1));

            if (IsTasksOverdue)
            {
                LoadNewTasks();
            }
            else
            {
                // The restored tasks must be re-indexed, otherwise progress would be added to no
                // task or to stale instances.
                currentTasks=preferenceManager.LoadValue<DailyTask[]>(LAST_DAILY_TASKS_KEY,null);
                SortTasks();
            }
            slowUpdateProc=new SlowUpdateProc(CheckTasksRelevanceSlowUpdate,CheckRelevancePeriod);
        }

        public DailyTask[] GetCurrentTasks()
        {
            return currentTasks;
        }


        /// <summary>
        /// Grants the reward through the goods manager, marks the task as taken, notifies listeners
        /// with that task and saves the whole array.
        /// </summary>
        public void TakeTaskReward(DailyTask task)
        {
            goodsManager.GiveUniversalReward(task.RewardType, task.RewardCount);
            task.IsRewardTaken = true;
            eventController.RaiseEvent(new DailyTaskChangedEvent{ChangedTask=task});
            SaveCurrentTasks();
        }

        /// <summary>
        /// True as soon as one task is complete and its reward has not been taken.
        /// </summary>
        public bool IsHaveUntakedReward()
        {
            // ReSharper disable once LoopCanBeConvertedToQuery
            for (int i = 0; i < currentTasks.Length; i++)
            {
                DailyTask task = currentTasks[i];
                if (task.IsComplete && !task.IsRewardTaken)
                {
                    return true;
                }
            }

            return false;
        }

        public void AddListener(DailyTaskBaseEvent baseEvent, Action<DailyTaskBaseEvent> action, EventContextType eventContextType = EventContextType.Scene)
        {
            eventController.AddListener(baseEvent,action,eventContextType);
        }

        public void RemoveListener(DailyTaskBaseEvent baseEvent, Action<DailyTaskBaseEvent> action, EventContextType eventContextType = EventContextType.Scene)
        {
            eventController.RemoveListener(baseEvent, action,eventContextType);
        }
        
        //manager methods
        public void VideoWatched()
        {
            // Each hook maps to one task type; a type with no current task is ignored by
            // AddTasksProgress.
            AddTasksProgress(DailyTaskType.WatchVideo, 1);
        }

        public void EnergySpend(int count)
        {
            AddTasksProgress(DailyTaskType.SpendEnergy, count);
        }

        public void EnemyKilled()
        {
            AddTasksProgress(DailyTaskType.KillMobs, 1);
        }

        public void MakeHeadshot()
        {
            AddTasksProgress(DailyTaskType.MakeHeadshots, 1);
        }
        
        
        

        private void FixedUpdate()
        {
            slowUpdateProc.ProceedOnFixedUpdate();
        }

        /// <summary>
        /// When the day has changed, reloads the tasks and tells listeners that the whole set was
        /// replaced.
        /// </summary>
        private void CheckTasksRelevanceSlowUpdate()
        {
            if (!IsTasksOverdue)
            {
                return;
            }

            LoadNewTasks();
            eventController.RaiseEvent(new ActualDailyTasksChangedEvent());
        }

        /// <summary>
        /// Falls back to the local clock if the time manager throws.
        /// </summary>
        private DateTime GetCurrentDateTime()
        {
            try
            {
                return timeManager.GetCurrentDateTime();
            }
            catch (Exception)
            {
                return DateTime.Now;
            }
        }

        /// <summary>
        /// Clears and rebuilds the index, so each task appears in exactly one list.
        /// </summary>
        private void SortTasks()
        {
            typeToTasks.Clear();
            for (int i = 0; i < currentTasks.Length; i++)
            {
                DailyTask task = currentTasks[i];
                List<DailyTask> list;
                if (!typeToTasks.TryGetValue(task.TaskType, out list))
                {
                    list=new List<DailyTask>();
                    typeToTasks.Add(task.TaskType, list);
                }
                list.Add(task);
            }
        }

        /// <summary>
        /// Adds the amount to every task of the type, clamped by CurrentCount, raises one event per
        /// task and saves once at the end. Two KillMobs tasks at 9 of 10 and 9 of 30 become 10 of
        /// 10 and 10 of 30 after EnemyKilled.
        /// </summary>
        private void AddTasksProgress(DailyTaskType type, int count)
        {
            List<DailyTask> list;
            if (!typeToTasks.TryGetValue(type, out list))
            {
                return;
            }

            for (int i = 0; i < list.Count; i++)
            {
                DailyTask task = list[i];
                task.CurrentCount = task.CurrentCount + count;
                
                eventController.RaiseEvent(new DailyTaskChangedEvent{ChangedTask=task});

            }
            SaveCurrentTasks();
        }

        /// <summary>
        /// Copies templates, stamps and saves the refresh time, saves the tasks, then re-indexes so
        /// later progress reaches the new instances.
        /// </summary>
        private void LoadNewTasks()
        {
            currentTasks = database.GetDailyTasks();
            lastRefreshTime = GetCurrentDateTime();
            preferenceManager.SaveValue(LAST_REFRESH_DAILY_TASKS,lastRefreshTime);
            SaveCurrentTasks();
            SortTasks();
        }

        private void SaveCurrentTasks()
        {
            // Saves the whole array, including progress and reward-taken flags.
            preferenceManager.SaveValue(LAST_DAILY_TASKS_KEY,currentTasks);
        }
    }
}
