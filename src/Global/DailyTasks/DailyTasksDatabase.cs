/*
 * Asset holding the task templates; GetDailyTasks returns fresh copies, so progress written to
 * them never changes the asset.
 */
using UnityEngine;

namespace Brarorix.Concept.Global.DailyTasks
{
    public class DailyTasksDatabase : ScriptableObject
    {
        [SerializeField]
        private DailyTask[] dailyTasks;
        
        
        public DailyTask[] GetDailyTasks()
        {
            DailyTask[] tasks=new DailyTask[dailyTasks.Length];
            for (int i = 0; i < dailyTasks.Length; i++)
            {
                var otherTask = dailyTasks[i];
                tasks[i]=new DailyTask(otherTask);
            }


            return tasks;
        }
    }
}
