/*
 * Drives the daily tasks list reached from the missions view. The first test lists four tasks and
 * plays the video task, which pays gems and completes it. Claiming that finished task then pays
 * gold, opens the reward view and marks the reward taken. The second test finishes the energy task
 * before the view opens. Only that task and the video task then show an active action button, and
 * Do reports the inactive button of another task.
 */
using System.Linq;
using Brarorix.Concept.Global.DailyTasks;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Menu.DailyTasks;
using Brarorix.Concept.Menu.Reward;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Tests.Menu
{
    public class DailyTasksViewTests : MenuTest
    {
        [Test]
        public void The_daily_tasks_view_lists_the_tasks_plays_the_video_task_and_claims_a_finished_task_s_reward()
        {
            StartInMenu();
            Do("click DailyRewardView.Close");
            Do("click HomeView.PlayClick");
            Do("click LoadoutView.MissionsButtonClicked");
            Do("click MissionsView.DailyTaskClick");
            // Four tasks in a fixed order; the video task sits at index 2.
            Assert.That(Items().Select(item => Show(item, "descriptionText")),
                Is.EqualTo(new[] { "消灭10个敌人", "消耗5点能量", "观看一段视频", "完成5次爆头" }));
            Assert.That(Show(Items()[2], "percentsText"), Is.EqualTo("0%"));

            // DailyTaskItem#2 addresses the third item in the list.
            Do("click DailyTaskItem#2.ItemActionClick");

            // Playing the video pays 2 gems on a start with none and completes the task.
            Assert.That(Bean<IGoodsManager>().Crystalls, Is.EqualTo(2), "the missions' free gems for the video");
            Do("click RewardView.AcceptClick");
            Assert.That(Show(Items()[2], "percentsText"), Is.EqualTo("100%"));

            // The second click on the now finished task claims its reward, 200 gold on top of
            // 1000.
            Do("click DailyTaskItem#2.ItemActionClick");

            Assert.That(Bean<IGoodsManager>().Money, Is.EqualTo(1200));
            Assert.That(Open<RewardView>(), Is.Not.Null);
            Assert.That(Bean<IDailyTasksManager>().GetCurrentTasks()[2].IsRewardTaken, Is.True);
            Assert.That(((Component)SceneBuilder.Get(Items()[2], "rewardTakenImage")).gameObject.activeSelf, Is.True);
        }

        [Test]
        public void Only_a_finished_task_or_the_video_task_has_an_action_in_the_menu()
        {
            StartInMenu();
            // Spending 5 energy before the list is built finishes the second task.
            Bean<IDailyTasksManager>().EnergySpend(5);
            Do("click DailyRewardView.Close");
            Do("click HomeView.PlayClick");
            Do("click LoadoutView.MissionsButtonClicked");

            Do("click MissionsView.DailyTaskClick");

            // Only the finished energy task and the video task show their action button.
            Assert.That(Items().Select(item => ((Component)SceneBuilder.Get(item, "actionButton")).gameObject.activeSelf),
                Is.EqualTo(new[] { false, true, true, false }));
            // Do returns this message in place of clicking the first task's hidden button.
            Assert.That(Do("click DailyTaskItem#0.ItemActionClick"), Is.EqualTo("actionButton is not active"));
        }

        private static DailyTaskItem[] Items()
        {
            // Items come in hierarchy order, which is the order the indexes in these tests use.
            return Open<DailyTasksView>().GetComponentsInChildren<DailyTaskItem>();
        }

        private static string Show(DailyTaskItem item, string field)
        {
            // Reads the Text member with the given name from an item through SceneBuilder.
            return ((Text)SceneBuilder.Get(item, field)).text;
        }
    }
}
