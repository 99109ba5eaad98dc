using System;
using System.Collections.Generic;
using Brarorix.Concept.Global.DailyTasks;
using Brarorix.Concept.Round.GameStatus;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Concept.Round.Scenario.Tasks;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario
{
	//Посылает все вызовы всем задачам
	public class GameplayEventsProcessor : IGameplayEvents
	{
		private readonly MultikillCounter multikillCounter = new MultikillCounter();
		
        private readonly IScenarioManager scenarioManager;
        private readonly IGameStatusManager gameStatusManager;
		private readonly IGameUIController gameUIController;
        private readonly IDailyTasksManager dailyTasksManager;

		private List<IBaseTask> waitTasks = new List<IBaseTask>();
		
		public GameplayEventsProcessor(InjectroContext context)
		{
			gameStatusManager = context.GetBean<IGameStatusManager>();
			scenarioManager = context.GetBean<IScenarioManager>();
			gameUIController = context.GetBean<IGameUIController>();
            dailyTasksManager = context.GetBean<IDailyTasksManager>();
		}

		public int GetMultikillCount() => multikillCounter.FinalizeAndGetCount();
		
		
		//ищет все текущие WaitTask и в них вызывает функцию
		public void EnemyKilled(string enemyType)
		{
			EventRecieved(task => task.EnemyKilled(enemyType));
			dailyTasksManager.EnemyKilled();

			var multikillLevel = multikillCounter.KillTriggered();
			if (multikillLevel != MultiKillLevel.None)
				gameUIController.RaiseMultiKillMessage(multikillLevel);
		}

		public void HeadshotPerformed(string enemyType)
		{
			EventRecieved(task => task.HeadshotPerformed(enemyType));
			gameUIController.RaiseHeadshotMessage();
			dailyTasksManager.MakeHeadshot();
		}

		public void PlayerHPChanged(float newValue) => EventRecieved(task => task.PlayerHPChanged(newValue));

		public void PlayerDie() => EventRecieved(task => task.PlayerDie());
		public void PlayerReachedFinalRoutePoint() => EventRecieved(task => task.PlayerReachedFinalRoutePoint());



		public void BossDie() => EventRecieved(task => task.BossDie());
		public void BossReachedFinalRoutePoint() => EventRecieved(task => task.BossReachedFinalRoutePoint());
		public void BossFinishActions() => EventRecieved(task => task.BossFinishActions());


		//Special
		public void ScenarioEnd() => EventRecieved(task => task.ScenarioEnd());
		public void MoneyCollected(int count) => EventRecieved(task => task.MoneyCollected(count));

		
		
		
		private void EventRecieved(Action<IGameplayEvents> action)
		{
			action.Invoke(gameStatusManager); //Грязный хак, но иначе на каждый успех/провал нужно отдельно регать StatusManager
			waitTasks.Clear();
			scenarioManager.GetCurrentWaitTasks(ref waitTasks);
			for (var i = 0; i < waitTasks.Count; i++)
			{
				var task = waitTasks[i] as BaseWaitTask;
				action.Invoke(task);
			}
		}

	}
}
