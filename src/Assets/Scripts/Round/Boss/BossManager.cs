/*
 * Keeps at most one boss active at a time: SpawnBoss takes it from the pool, registers it with the
 * swarm as a moving obstacle and shows its HP bar. Each frame, Update points the boss at the
 * player and moves the obstacle to the boss's position. Hits sent through TransmitHit update the
 * HP bar and raise BossHPChangedEvent to listeners. The boss reports finished actions or death
 * back through this class, which passes them to the scenario's event processor; on death it
 * returns the boss to the pool.
 */
using System;
using Brarorix.Concept.Common;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Concept.Round.MovementAssistant;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Scenario;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Boss
{
	[Singleton]
	public class BossManager : MonoBehaviour, IBossManager, IBossFinishAction , IPostResolved , IHitTransmitter, IEventController<BossHPChangedEvent>
	{
		[Inject] private InjectroContext context;
		[Inject] private IPoolManager poolManager;
		[Inject] private IPlayerManager playerManager;
		[Inject] private ISwarmManager swarmManager;
		[Inject] private IScenarioManager scenarioManager;
		[Inject] private IGameUIController gameUiController;
		[Inject] private ILoadSceneManager loadSceneManager;


		private BaseBoss currentBoss;
		/// <summary>
		/// Holds -1 until the first spawn; afterwards it holds the swarm obstacle ID of the latest
		/// boss.
		/// </summary>
		private int bossObstacleID = -1;
		/// <summary>
		/// Null until PostResolved runs, so AddListener, RemoveListener and TransmitHit with a live
		/// boss need PostResolved to have run first.
		/// </summary>
		private EventController<BossHPChangedEvent> eventController;

		public void SpawnBoss(BaseBoss boss, Vector3 position, Quaternion rotation)
		{
			if(boss == null)
			{
				return;
			}

			// Any boss already active is pooled and its obstacle removed before the new one
			// replaces it, so a second spawn leaves no stale obstacle behind.
			BossReturnToPool();
			currentBoss = poolManager.GetFromPool(boss);
			currentBoss.transform.SetParent(transform);
			currentBoss.Init(context, this, position, rotation);
			bossObstacleID = swarmManager.AddDynamicObstacle(currentBoss.GetBossTransform().position, currentBoss.BossObstacleRadius);
			gameUiController.ShowBossHPDisplay(currentBoss.BossMaxHp, currentBoss.BossName);
			// The bar is shown with the maximum HP, then updated with the current HP.
			gameUiController.UpdateBossHPDisplay(currentBoss.BossHP);
		}

		public void MoveOnRoute(Transform[] route)
		{
			if (currentBoss == null)
			{
				return;
			}
			currentBoss.MoveOnRoute(route);
		}
		
		public void StartActionByID(int id)
		{
			StartActionByID(id, -1);
		}

		public void StartActionByID(int id, int count)
		{
			currentBoss.StartActionByID(id, count);
		}

		public void PlayerLose()
		{
			if (currentBoss == null)
			{
				return;
			}
			
			currentBoss.Celebrate();
		}

		public Vector3 GetBossPosition()
		{
			if (currentBoss == null)
			{
				return Vector3.zero;
			}
			return currentBoss.GetBossTransform().position;
		}

		public void PostResolved()
		{
			eventController = new EventController<BossHPChangedEvent>(loadSceneManager, true);
		}

		public void AddListener(BossHPChangedEvent baseEvent, Action<BossHPChangedEvent> action, EventContextType eventContextType = EventContextType.Scene)
		{
			eventController.AddListener(baseEvent, action, eventContextType);
		}
		
		public void RemoveListener(BossHPChangedEvent baseEvent, Action<BossHPChangedEvent> action, EventContextType eventContextType = EventContextType.Scene)
		{
			eventController.RemoveListener(baseEvent, action, eventContextType);
		}
		
		private void Update()
		{
			if (currentBoss == null)
			{
				return;
			}
			var position = currentBoss.GetBossTransform().position;
			var target = playerManager.GetCurrentPlayerPosition();
			currentBoss.SetTargetPosition(target);
			// The look direction is the vector from the boss to the player, not a normalised one.
			currentBoss.SetLookAtDirection(target - position);
			
			// Uses the position read before the target was set, which is where the boss stood at
			// the start of this frame.
			swarmManager.UpdateDynamicObstacle(bossObstacleID, position);
		}

		public void OnFinishCountedActions()
		{
			scenarioManager.GetEventsProcessor().BossFinishActions();
		}

		public void OnBossDie()
		{
			scenarioManager.GetEventsProcessor().BossDie();
			// The scenario is told first; returning to the pool then clears currentBoss, so later
			// calls do nothing until the next spawn.
			BossReturnToPool();
			gameUiController.HideBossHPDisplay();
		}

		public void TransmitHit(Hittable hittable, float damage, Vector3 hitPoint)
		{
			if(currentBoss == null)
				return;
			currentBoss.BossHit(hittable, damage, hitPoint);
			gameUiController.UpdateBossHPDisplay(currentBoss.BossHP);
			eventController.RaiseEvent(new BossHPChangedEvent());
		}

		private void BossReturnToPool()
		{
			if(currentBoss == null)
				return;
			// The obstacle is removed before the boss goes back to the pool, so the swarm never
			// steers around a pooled object.
			swarmManager.RemoveDynamicObstacle(bossObstacleID);
			poolManager.ReturnToPool(currentBoss);
			currentBoss = null;
		}
	}
}
