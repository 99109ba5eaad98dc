/*
 * Forms the abstract base for bosses, keeping HP, death state, obstacle radius, name and a pickup
 * drop. Init resets HP and death state on every spawn and stores the finish-action callback.
 * BossHit subtracts damage and starts dying once, when HP first drops to zero or below. Subclasses
 * supply movement, actions and facing, and call EndBossDie, which reports the death through the
 * finish action and marks the boss dead.
 */
using System;
using Brarorix.Concept.Common.Test;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Concept.Round.PickUp;
using Brarorix.Concept.Round.Scenario;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;
using NSubstitute;
using UnityEngine;
using UnityEngine.Serialization;

namespace Brarorix.Concept.Round.Boss
{
	public abstract class BaseBoss : MonoBehaviour
	{
		[SerializeField] protected GameObject BossPrefab;

		[SerializeField] private string bossName;

		[SerializeField] private float bossObstacleRadius = 2;
		[SerializeField] private float maxHP = 100f;
		[SerializeField] private PickUpStuff pickUpStuff;
		
		protected IBossFinishAction BossFinishAction;
		/// <summary>
		/// BossManager sets this to the player's position every frame.
		/// </summary>
		protected Vector3 TargetPosition { get; private set; }

		protected IPickUpManager PickUpManager;

		private float currentHP;
		private bool isDead;

		public bool IsDead => isDead;

		public float BossHP => currentHP;

		public float BossMaxHp => maxHP;

		public float BossObstacleRadius => bossObstacleRadius;

		public string BossName => bossName;
		
		public abstract Enum GetActionEnum();

		public abstract void MoveOnRoute(Transform[] route);

		public abstract void StartActionByID(int id, int count = -1);

		public abstract void SetLookAtDirection(Vector3 direction);

		public abstract Transform GetBossTransform();

		public virtual void Init(InjectroContext context, IBossFinishAction finishAction, Vector3 position, Quaternion rotation)
		{
			isDead = false;
			// Bosses are reused from the pool, so Init must reset HP and isDead each time.
			currentHP = maxHP;
			BossFinishAction = finishAction;
			PickUpManager = context.GetBean<IPickUpManager>();
		}

		public virtual void SetTargetPosition(Vector3 position)
		{
			TargetPosition = position;
		}

		public virtual void BossHit(Hittable hittable, float damage, Vector3 hitPoint)
		{
			float previousHP = currentHP;
			currentHP -= damage;
			
			// With 10 HP and 15 damage, previous 10 > 0 and current -5 <= 0, so dying starts. A
			// later hit sees previous -5 and does not start it again. HP is not clamped.
			if (previousHP > 0 && currentHP <= 0)
			{
				StartBossDie();
			}
		}

		public virtual void Celebrate()
		{
		}

		protected virtual void StartBossDie()
		{
			// isDead is set only in EndBossDie, so this guard blocks only after a death has fully
			// finished.
			if(IsDead)
				return;
			// The drop spawns one unit above the boss's position.
			PickUpManager.DropPickUp(pickUpStuff.GetDtopStuff(), GetBossTransform().position + Vector3.up);
		}
		
		protected virtual void EndBossDie()
		{
			// HP is zeroed before the finish action runs. BossManager's OnBossDie returns this
			// boss to the pool before isDead is set.
			currentHP = 0;
			
			if (BossFinishAction != null)
			{
				BossFinishAction.OnBossDie();
			}
			
			isDead = true;
		}
	}
}
