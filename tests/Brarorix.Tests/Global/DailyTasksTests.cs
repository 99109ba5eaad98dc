/*
 * Drives the daily tasks manager after a boot. Kills and spent energy advance the day's four
 * tasks, and a completed task's reward is taken. A restart must give back the same tasks with
 * their counts and the reward paid, while a saved refresh time from the day before makes the tasks
 * be drawn anew.
 */
using System;
using System.Linq;
using Brarorix.Concept.Global.DailyTasks;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Preference;
using NUnit.Framework;

namespace Brarorix.Tests.Global
{
    public class DailyTasksTests : GameTest
    {
        [Test]
        public void The_day_s_tasks_advance_with_kills_and_spent_energy_pay_their_reward_and_are_kept_for_the_day()
        {
            Boot();
            IDailyTasksManager manager = Bean<IDailyTasksManager>();
            DailyTask[] tasks = manager.GetCurrentTasks();
            Assert.That(tasks.Select(task => task.TaskType), Is.EqualTo(new[]
                { DailyTaskType.KillMobs, DailyTaskType.SpendEnergy, DailyTaskType.WatchVideo, DailyTaskType.MakeHeadshots }));

            // Twelve kills leave the count at 10 after the restart, so the count is expected to
            // stop there rather than run past it.
            for (int i = 0; i < 12; i++)
                manager.EnemyKilled();
            manager.EnergySpend(2);
            Assert.That(tasks[0].IsComplete && manager.IsHaveUntakedReward(), Is.True);
            manager.TakeTaskReward(tasks[0]);

            // Restart quits, which saves the preferences, and boots again, so everything asserted
            // next is read back from the saved data.
            Restart();

            tasks = Bean<IDailyTasksManager>().GetCurrentTasks();
            Assert.That(Bean<IGoodsManager>().Money, Is.EqualTo(1500));
            Assert.That(tasks[0].CurrentCount, Is.EqualTo(10));
            Assert.That(tasks[0].IsRewardTaken, Is.True);
            Assert.That(tasks[1].CurrentCount, Is.EqualTo(2));
            Assert.That(Bean<IDailyTasksManager>().IsHaveUntakedReward(), Is.False);
        }

        [Test]
        public void Tasks_drawn_on_an_earlier_day_are_drawn_again()
        {
            Boot();
            Bean<IDailyTasksManager>().EnemyKilled();
            // Moving the last refresh back one day makes the next boot treat the saved tasks as an
            // earlier day's, so the kill counted above is expected to be gone.
            Bean<IPreferenceManager>().SaveValue("LastRefreshDailyTasks", DateTime.Now.AddDays(-1));

            Restart();

            Assert.That(Bean<IDailyTasksManager>().GetCurrentTasks()[0].CurrentCount, Is.EqualTo(0));
        }
    }
}
