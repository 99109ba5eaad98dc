/*
 * Integration tests for the daily tasks manager. Each test creates substitute preference and time
 * managers, loads a test scene and resolves IDailyTasksManager from the context. The first test
 * checks two cases: a refresh date a day old makes the manager produce and save ten tasks, and a
 * same-day date makes it use the saved tasks instead. The second test checks how kill and energy
 * events advance specific tasks, and that taking a reward pays out through the goods manager.
 */
using System;
using System.Collections;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Goods.Test;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NUnit.Framework;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Global.DailyTasks.Test
{
  public class DailyTasksManagerTest : BaseLoadSceneForTest
  {
    protected override string SceneName
    {
      get { return "DailyTasksManagerTestScene"; }
    }

    [UnityTest]
    public IEnumerator Load_And_Save_Tasks()
    {
      var preferenceManager = TestUtils.Mock<IPreferenceManager>();
      var timeManager = TestUtils.Mock<ITimeManager>();
      timeManager.GetCurrentDateTime().Returns(DateTime.Now);
      // Sets the stored refresh date to one day before now, the case in which a new set of tasks
      // is expected.
      var lastTimeLoaded = preferenceManager.LoadValue("LastRefreshDailyTasks", Arg.Any<DateTime>());
      lastTimeLoaded.Returns(DateTime.Now.AddDays(-1));

      DailyTask[] savedTasks = null;
      // Captures the array handed to SaveValue so the test can check that the manager saved
      // exactly the tasks it exposes; info[1] is the second call argument.
      preferenceManager.When(manager =>
          manager.SaveValue("LastDailyTasksKey", Arg.Any<DailyTask[]>()))
          .Do(info => savedTasks = (DailyTask[]) info[1]);
      
      yield return LoadScene();
      var dailyTasksManager = context.GetBean<IDailyTasksManager>();
      var currentTasks = dailyTasksManager.GetCurrentTasks();
      Assert.That(currentTasks.Length, Is.EqualTo(10));
      
      Assert.That(savedTasks, Is.EqualTo(currentTasks));

      // For the second load the refresh date is now and three tasks are stored; getting three back
      // rather than ten shows the stored tasks were used instead of regenerated.
      preferenceManager.LoadValue("LastRefreshDailyTasks", Arg.Any<DateTime>())
          .Returns(DateTime.Now);
      var loadTasks = preferenceManager.LoadValue("LastDailyTasksKey", Arg.Any<DailyTask[]>());
      var newTasks = new[] { new DailyTask() {TaskType = DailyTaskType.KillMobs},
          new DailyTask() {TaskType = DailyTaskType.KillMobs},
          new DailyTask() {TaskType = DailyTaskType.KillMobs}};
      loadTasks.Returns(newTasks);
      yield return LoadScene();
      dailyTasksManager = context.GetBean<IDailyTasksManager>();
      currentTasks = dailyTasksManager.GetCurrentTasks();
      Assert.That(currentTasks.Length, Is.EqualTo(3));
    }

    [UnityTest]
    public IEnumerator Perform_And_Take_Rewards()
    {
      var preferenceManager = TestUtils.Mock<IPreferenceManager>();
      var timeManager = TestUtils.Mock<ITimeManager>();
      timeManager.GetCurrentDateTime().Returns(DateTime.Now);
      preferenceManager.LoadValue("LastRefreshDailyTasks", Arg.Any<DateTime>())
          .Returns(DateTime.Now.AddDays(-1));

      yield return LoadScene();
      var dailyTasksManager = context.GetBean<IDailyTasksManager>();
      var goodsManager = context.GetBean<IGoodsManagerForMock>();
      var currentTasks = dailyTasksManager.GetCurrentTasks();

      //All tasks is zero
      foreach (var task in currentTasks)
        Assert.That(task.CurrentCount, Is.EqualTo(0));
      
      // The asserts rely on a fixed order in the generated set: index 1 counts kills and index 2
      // counts spent energy.
      dailyTasksManager.EnemyKilled();
      Assert.That(currentTasks[0].CurrentCount, Is.EqualTo(0));
      Assert.That(currentTasks[1].CurrentCount, Is.EqualTo(1));
      Assert.That(currentTasks[2].CurrentCount, Is.EqualTo(0));
      
      dailyTasksManager.EnergySpend(5);
      Assert.That(currentTasks[0].CurrentCount, Is.EqualTo(0));
      Assert.That(currentTasks[1].CurrentCount, Is.EqualTo(1));
      Assert.That(currentTasks[2].CurrentCount, Is.EqualTo(5));
      
      dailyTasksManager.EnergySpend(100);
      // Spending 5 and then 100 would total 105, but the count is expected to stop at 10.
      Assert.That(currentTasks[2].CurrentCount, Is.EqualTo(10));
      
      dailyTasksManager.TakeTaskReward(currentTasks[2]);
      goodsManager.Received().GiveUniversalReward(GoodsType.Crystalls, 10);
    }

  }
}
