/*
 * A serializable daily task holding its configured goal and reward, progress clamped to the
 * target, and a flag for a claimed reward.
 */
using Brarorix.Concept.Global.Goods;
using UnityEngine;

namespace Brarorix.Concept.Global.DailyTasks
{
    [System.Serializable]
    public class DailyTask
    {
        public DailyTaskType TaskType;
        public int CountTarget;
        public string DescriptionKey;
        public GoodsType RewardType;
        public int RewardCount;

        [SerializeField, HideInInspector]
        private int currentCount;

        [HideInInspector]
        public bool IsRewardTaken;

        public DailyTask()
        {
        }

        /// <summary>
        /// Copies only the configuration, so the copy starts with zero progress and no reward
        /// taken.
        /// </summary>
        public DailyTask(DailyTask other)
        {
            TaskType = other.TaskType;
            CountTarget = other.CountTarget;
            DescriptionKey = other.DescriptionKey;
            RewardType = other.RewardType;
            RewardCount = other.RewardCount;
        }

        public int CurrentCount
        {
            get { return currentCount; }
            set
            {
                currentCount = value;
                // Clamped to 0..CountTarget: with a target of 5, adding 3 to a count of 4 stores
                // 5.
                currentCount = Mathf.Clamp(currentCount, 0, CountTarget);
            }
        }

        public bool IsComplete
        {
            // Exact equality is enough, because the setter never goes above the target.
            get { return CurrentCount == CountTarget; }
        }

        public float CurrentProgress
        {
            // Progress as a fraction of the target: 3 of 5 gives 0.6.
            get { return (float)CurrentCount / CountTarget; }
        }
    }
}
