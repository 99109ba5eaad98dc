/*
 * Declares the gameplay event sink and the scenario bean. Gameplay code reports money, kills,
 * headshots, HP, deaths and route ends through the object from GetEventsProcessor. The scenario
 * bean supplies start, target, weapons and enemies, and ends rounds by Win or Lose.
 */
using System.Collections.Generic;
using UnityEngine;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Round.SuperAbilities;
using Brarorix.Concept.Round.Scenario.Tasks;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.Scenario
{
	public interface IGameplayEvents
	{
		void MoneyCollected(int count);
		void EnemyKilled(string enemyType);
		void HeadshotPerformed(string enemyType);
		void PlayerHPChanged(float newValue);
		void PlayerDie();
		void PlayerReachedFinalRoutePoint();
		void BossDie();
		void BossReachedFinalRoutePoint();
		void BossFinishActions();
		void ScenarioEnd();
	}

	public interface IScenarioManager : IBean
	{
		void WaitTaskFinished(BaseWaitTask waitTask);
		IGameplayEvents GetEventsProcessor();
		Transform GetPlayerStartTransform();
		Vector3 GetEnemyTargetPosition();
		WeaponConfig[] GetActualWeapons();
		/// <summary>
		/// Fills the caller's list with the current wait tasks.
		/// </summary>
		void GetCurrentWaitTasks(ref List<IBaseTask> listToFill);
		List<string> GetScenarioEnemies();
		void Win();
		void Lose();
    }
}
