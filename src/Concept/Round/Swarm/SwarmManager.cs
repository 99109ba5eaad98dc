/*
 * Runs the enemy swarm of a round: it spawns pooled enemy models, steers them each physics tick
 * toward the scenario's target, lands their attacks on the player and retires dead enemies to the
 * pool. Each enemy is an EnemyContainer keyed by a sequential ID. The same container sits in
 * containers, idToEnemyContainers and the per-sector ID lists, and while relevant in the attack,
 * dead and hidden-renderer lists, so EndEnemyDie has to clear every one of them. FixedUpdate reads
 * the target, then runs movement, attack, death, random vocals and renderer reveal in that order.
 * Hits come in through TransmitHit from SwarmHittable colliders tagged with the enemy ID. Steering
 * follows path-sector directions and bends around nearby enemies, unwalkable sectors and
 * registered dynamic obstacles.
 */
using System.Collections.Generic;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Common.VisualEffects;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.MobsData;
using Brarorix.Concept.Global.RemoteConfig;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Concept.Round.Path;
using Brarorix.Concept.Round.PickUp;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Scenario;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Swarm
{
		/// <summary>
		/// Acts as IHitTransmitter, so hits on SwarmHittable colliders reach TransmitHit, and
		/// answers enemy queries through ISwarmManager.
		/// </summary>
		[Singleton]
	public class SwarmManager : MonoBehaviour, ISwarmManager, IPostResolved, IBean, IHitTransmitter
	{
				/// <summary>
				/// Same value as the speed threshold in MoveSwarmUpdate at and above which the move
				/// animation uses its run variant.
				/// </summary>
				private const float MinSpeedToRun = 2f;

				/// <summary>
				/// Same value, in seconds, as the pool-return delay applied to enemy and death
				/// models.
				/// </summary>
				private const float TimeToReturnToPool = 3f;

				private const float CloseToPlayerDistance = 2f;

				/// <summary>
				/// Same value as the attacking-enemy count in MoveSwarmUpdate that turns on the
				/// slow-down near the target.
				/// </summary>
				private const int EnemiesInAttackForWalk = 6;

				/// <summary>
				/// Same value, in seconds, as the time in the close band after which
				/// MoveSwarmUpdate halts an enemy.
				/// </summary>
				private const int TimeInCloseStateForStop = 8;

				/// <summary>
				/// Same value, in degrees, as the forward cone used in GetAvoidanceVector to skip
				/// obstacles beyond the target.
				/// </summary>
				private const int IgnoreSectorAngle = 20;

				private const int MinDiffBtwDirections = 5;

				private const int MaxDiffBtwDirections = 175;

				private const float MoveOnDirectionTime = 0.2f;

				/// <summary>
				/// Same value as the percentage of MaxHP at or below which TransmitHit plays the
				/// damage effect.
				/// </summary>
				private const float CriticalHealthPercent = 30f;

				private const float VocalPeriod = 1f;

				private const float VocalProbability = 0.2f;

				private const float RotateToAttackSpeed = 4f;

				private const float RotateToAttackAngle = 5f;

				private const float DeathSpecialAnimationChance = 0.5f;

				private const float RendersEnableDelay = 0.25f;

				[SerializeField]
		private MobDatabase database;

		[SelectiveString("VisualEffect")]
		[SerializeField]
		private string damagedEffectType;

		[SelectiveString("VisualEffect")]
		[SerializeField]
		private string deathEffectType;

		[SelectiveString("VisualEffect")]
		[SerializeField]
		private string deathByHeadshotEffectType;

				[Inject]
		private IPoolManager poolManager;

				[Inject]
		private IPathManager pathManager;

				[Inject]
		private IScenarioManager scenarioManager;

				[Inject]
		private IPlayerManager playerManager;

				[Inject]
		private ISoundManager soundManager;

				[Inject]
		private IVFXManager visualEffectsManager;

				[Inject]
		private IGameUIController gameUiController;

				[Inject]
		private ICameraManager cameraManager;

				[Inject]
		private IRemoteConfigManager remoteConfigManager;

				[Inject]
		private IPickUpManager pickUpManager;

		/// <summary>
		/// Next enemy ID. IDs start at 0 and are only ever incremented here, so this manager never
		/// hands out the same ID twice.
		/// </summary>
		private int spawnedEnemiesCount;

		/// <summary>
		/// Refreshed at the start of every FixedUpdate, so all update steps in one tick aim at the
		/// same point.
		/// </summary>
		private Vector3 targetPosition;

		/// <summary>
		/// TransmitHit and FillNearbyEnemiesList index this directly, so they expect the ID to
		/// still be present; EndEnemyDie removes the entry.
		/// </summary>
		private readonly Dictionary<int, EnemyContainer> idToEnemyContainers = new Dictionary<int, EnemyContainer>();

		/// <summary>
		/// Sector ID to the IDs of the enemies registered in it. ControllEnemySector and
		/// EndEnemyDie maintain it, and FillNearbyEnemiesList reads it for neighbour lookups.
		/// </summary>
		private readonly Dictionary<int, List<int>> enemiesSectors = new Dictionary<int, List<int>>();

		/// <summary>
		/// Holds enemies until EndEnemyDie, so it includes enemies still playing their death
		/// animation.
		/// </summary>
		private readonly List<EnemyContainer> containers = new List<EnemyContainer>();

		/// <summary>
		/// Enemies whose attack animation runs. EnemyAttack fills it; AttackSwarmUpdate and
		/// EndEnemyDie take entries out.
		/// </summary>
		private readonly List<EnemyContainer> enemyInAttackState = new List<EnemyContainer>();

		private readonly List<EnemyContainer> enemyInDeadState = new List<EnemyContainer>();

		/// <summary>
		/// Reused buffer returned by FillNearbyEnemiesList; its contents are only valid until the
		/// next call.
		/// </summary>
		private readonly List<EnemyContainer> nearbyEnemiesCache = new List<EnemyContainer>();

		/// <summary>
		/// Enemies whose renderers were hidden at spawn, waiting for their timer in
		/// EnableRandererUpdate.
		/// </summary>
		private readonly List<EnemyContainer> enemyContainerWithDisabledRanderes = new List<EnemyContainer>();

		private readonly List<EnemyContainer> enemyContainerWithDisabledRanderesToDelete = new List<EnemyContainer>();

		/// <summary>
		/// Reused buffer returned by FillCollisionObjectList; MoveSwarmUpdate appends dynamic
		/// obstacles to it before steering.
		/// </summary>
		private readonly List<Obstacle> nearbyObstaclesCache = new List<Obstacle>();

		private List<int> aroundSectorsCache = new List<int>();

		private readonly Dictionary<int, Obstacle> dynamicObstacles = new Dictionary<int, Obstacle>();

		private readonly NearbyObstaclesComparer nearbyObstaclesComparer = new NearbyObstaclesComparer();

		/// <summary>
		/// Last issued dynamic obstacle ID, so the first ID returned is 1.
		/// </summary>
		private int lastDynamicObstaclesID;

		/// <summary>
		/// Shared effect parameters: every hit points them at the damage effect on the chest, and a
		/// non-headshot kill switches them to the death effect.
		/// </summary>
		private ParentedVFXParameters onDamageRecievedVisualEffects = new ParentedVFXParameters();

		private SimpleDirectedVFXParameters onHeadshotVisualEffect = new SimpleDirectedVFXParameters();

		/// <summary>
		/// Created in PostResolved around RandomVocal and ticked from FixedUpdate.
		/// </summary>
		private SlowUpdateProc vocalSlowUpdate;

		public void PostResolved()
		{
			if (database == null)
			{
				throw new System.Exception("Enemies database not found!");
			}
			// FixedUpdate ticks this without a null check, so it has to exist before physics
			// updates start.
			vocalSlowUpdate = new SlowUpdateProc(RandomVocal, 1f);
			List<string> scenarioEnemies = scenarioManager.GetScenarioEnemies();
			if (scenarioEnemies != null && scenarioEnemies.Count > 0)
			{
				for (int i = 0; i < scenarioEnemies.Count; i++)
				{
					string enemyName = scenarioEnemies[i];
					// Prewarms five pooled instances of each enemy model the scenario lists, so
					// the first spawns take them from the pool.
					poolManager.InitPoolingPrefab(database.GetMobStats(enemyName).ModelPrefab, 5);
				}
			}
		}

		/// <summary>
		/// Linear scan over all containers, including dying ones; returns -1 when there are none.
		/// The first container seeds the minimum, and the strict comparison keeps the earlier enemy
		/// on ties.
		/// </summary>
		public int GetNearestEnemyID(Vector3 position)
		{
			float nearestDistance = 0f;
			EnemyContainer enemyContainer;
			int nearestID;
			if (containers.Count > 0 && containers[0] != null)
			{
				enemyContainer = containers[0];
				nearestID = enemyContainer.ID;
				nearestDistance = Vector3.Distance(position, enemyContainer.Position);
			}
			else
			{
				nearestID = -1;
			}
			for (int i = 0; i < containers.Count; i++)
			{
				enemyContainer = containers[i];
				float distance = Vector3.Distance(position, enemyContainer.Position);
				if (nearestDistance > distance)
				{
					nearestID = enemyContainer.ID;
					nearestDistance = distance;
				}
			}
			return nearestID;
		}

		/// <summary>
		/// Appends without clearing listToFill and includes enemies exactly at radius; distance is
		/// full 3D, so height differences count.
		/// </summary>
		public void GetEnemiesIDInRadius(Vector3 position, float radius, ref List<int> listToFill)
		{
			for (int i = 0; i < containers.Count; i++)
			{
				EnemyContainer enemyContainer = containers[i];
				if (Vector3.Distance(position, enemyContainer.Position) <= radius)
				{
					listToFill.Add(enemyContainer.ID);
				}
			}
		}

		/// <summary>
		/// Unknown or already removed IDs yield a default EnemyContainerInfo instead of throwing.
		/// </summary>
		public EnemyContainerInfo GetEnemyContainerInfoByID(int id)
		{
			if (idToEnemyContainers.ContainsKey(id))
			{
				EnemyContainer container = idToEnemyContainers[id];
				return new EnemyContainerInfo(container);
			}
			return default(EnemyContainerInfo);
		}

		public void TransmitHit(Hittable hittable, float damage, Vector3 hitPoint)
		{
			// Hits on any other Hittable type are ignored.
			SwarmHittable swarmHittable = hittable as SwarmHittable;
			if (swarmHittable == null)
			{
				return;
			}
			EnemyContainer enemyContainer = idToEnemyContainers[swarmHittable.EnemyID];
			// Damage is not clamped, so HP can go below zero.
			enemyContainer.CurrentHP -= damage;
			// Hit reaction, sounds and the damage effect target happen on every hit. The effect
			// itself only plays below at critical health or on death.
			enemyContainer.AnimatorController.UpdateAnimationState(EnemyAnimationState.Hitted);
			soundManager.Play("Hit/BulletHit", hitPoint);
			onDamageRecievedVisualEffects.Set(damagedEffectType, enemyContainer.BonesHelper.Chest);
			soundManager.Play("Hit/Enemy", hitPoint);
			// The IsDead check keeps a second lethal hit from starting the death sequence again.
			if (enemyContainer.CurrentHP <= 0f && !enemyContainer.IsDead)
			{
				StartEnemyDie(enemyContainer, swarmHittable.HittableType == HittableType.Head);
				// Stops the damage effect before the same parameters are reused for the death
				// effect in the non-headshot branch.
				visualEffectsManager.StopEffect(onDamageRecievedVisualEffects);
				if (swarmHittable.HittableType == HittableType.Head)
				{
					scenarioManager.GetEventsProcessor().HeadshotPerformed(enemyContainer.EnemyType);
					onHeadshotVisualEffect.Set(deathByHeadshotEffectType);
					onHeadshotVisualEffect.Set(enemyContainer.BonesHelper.Head.position, Vector3.forward);
					visualEffectsManager.PlayEffect(onHeadshotVisualEffect);
				}
				else
				{
					onDamageRecievedVisualEffects.Set(deathEffectType);
					visualEffectsManager.PlayEffect(onDamageRecievedVisualEffects);
				}
			}
			else if (enemyContainer.CurrentHP <= enemyContainer.MaxHP / 100f * 30f)
			{
				// Critical-health branch, for example MaxHP 200 gives a threshold of 60: at HP 50
				// the damage effect plays, at HP 80 nothing plays.
				visualEffectsManager.PlayEffect(onDamageRecievedVisualEffects);
			}
		}

		public void SpawnEnemy(string enemyType, Vector3 point, Quaternion rotation, int count, float spawnAreaSize = 0f)
		{
			// Spawns with no spawn visual effect.
			SpawnEnemy(enemyType, point, rotation, count, null, spawnAreaSize);
		}

		public void SpawnEnemy(string enemyType, Vector3 point, Quaternion rotation, int count, string spawnVisualEffect, float spawnAreaSize = 0f)
		{
			// One spawn sound per call, not per enemy.
			soundManager.Play("SpawnFx/Simple", point);
			for (int i = 0; i < count; i++)
			{
				MobStats enemyByName = GetEnemyByName(enemyType);
				EnemyContainer enemyContainer = new EnemyContainer();
				int enemyID = spawnedEnemiesCount;
				spawnedEnemiesCount++;
				// Picks a random point in a disc of radius spawnAreaSize on the XZ plane around
				// point, keeping point's height; a size of 0 stacks every enemy exactly on point.
				Vector3 spawnPosition = Random.insideUnitSphere * spawnAreaSize;
				spawnPosition.y = 0f;
				spawnPosition += point;
				enemyContainer.EnemyType = enemyType;
				enemyContainer.Stats = enemyByName;
				enemyContainer.InitedObject = poolManager.GetFromPool(enemyByName.ModelPrefab, spawnPosition, rotation);
				enemyContainer.HittableComponents = enemyContainer.InitedObject.GetComponentsInChildren<SwarmHittable>();
				enemyContainer.AnimatorController = new EnemyAnimatorController(enemyContainer.InitedObject.GetComponent<Animator>(), enemyByName.AttackSpeed, enemyByName.MovementAnimationSpeed);
				// Remote multipliers are read per enemy, for example MaxHealth 100 with multiplier
				// 1.5 gives MaxHP and CurrentHP of 150.
				float healthMultiplier = (float)remoteConfigManager.GetDoubleValue(RemoteConfigParameterName.MobHealth);
				float damageMultiplier = (float)remoteConfigManager.GetDoubleValue(RemoteConfigParameterName.MobDamage);
				enemyContainer.CurrentHP = (enemyContainer.MaxHP = enemyByName.MaxHealth * healthMultiplier);
				enemyContainer.BonesHelper = enemyContainer.InitedObject.GetComponent<BonesHelper>();
				enemyContainer.Damage = enemyByName.AttackDamage * damageMultiplier;
				enemyContainer.IsDead = false;
				enemyContainer.Renderers = enemyContainer.InitedObject.GetComponentsInChildren<Renderer>();
				// Renderers stay hidden for this many seconds, then EnableRandererUpdate shows
				// them.
				enemyContainer.RendersEnableTimer = 0.25f;
				Renderer[] renderers = enemyContainer.Renderers;
				foreach (Renderer renderer in renderers)
				{
					renderer.enabled = false;
				}
				enemyContainerWithDisabledRanderes.Add(enemyContainer);
				// Tags every collider with the enemy ID so TransmitHit can find the container.
				// Colliders are re-enabled because StartEnemyDie turned them off before the pooled
				// model was returned.
				for (int j = 0; j < enemyContainer.HittableComponents.Length; j++)
				{
					SwarmHittable hittable = enemyContainer.HittableComponents[j];
					hittable.EnemyID = enemyID;
					hittable.HittableCollider.enabled = true;
				}
				idToEnemyContainers.Add(enemyID, enemyContainer);
				containers.Add(enemyContainer);
				// Registers the enemy in its starting sector and loads the sector direction and
				// neighbours that steering reads.
				ControllEnemySector(enemyContainer);
				if (!string.IsNullOrEmpty(spawnVisualEffect))
				{
					// A fresh parameter object per enemy, so each spawn effect can stay parented
					// to its own model.
					ParentedVFXParameters parentedVFXParameters = new ParentedVFXParameters();
					parentedVFXParameters.Set(spawnVisualEffect, enemyContainer.InitedObject.transform);
					visualEffectsManager.PlayEffect(parentedVFXParameters);
				}
			}
		}

		public bool HaveLivingEnemies()
		{
			// Dying enemies stay in containers until EndEnemyDie, so this stays true during death
			// animations.
			return containers.Count > 0;
		}

		public void PlayerLose()
		{
			for (int i = 0; i < containers.Count; i++)
			{
				EnemyContainer enemyContainer = containers[i];
				// Applies to every container, including enemies still in their death animation.
				enemyContainer.AnimatorController.UpdateAnimationState(EnemyAnimationState.Celebrate, -1, true);
			}
		}

		public int AddDynamicObstacle(Vector3 position, float radius)
		{
			// IDs are pre-incremented and never reused, so the first returned ID is 1.
			lastDynamicObstaclesID++;
			Obstacle obstacle = new Obstacle
			{
				Position = position,
				Radius = radius
			};
			dynamicObstacles.Add(lastDynamicObstaclesID, obstacle);
			return lastDynamicObstaclesID;
		}

		public void UpdateDynamicObstacle(int id, Vector3 position, float radius)
		{
			// Unknown or removed IDs are ignored.
			if (!dynamicObstacles.ContainsKey(id))
			{
				return;
			}
			dynamicObstacles[id] = new Obstacle
			{
				Position = position,
				Radius = radius
			};
		}

		public void UpdateDynamicObstacle(int id, Vector3 position)
		{
			if (dynamicObstacles.ContainsKey(id))
			{
				// Keeps the stored radius and only moves the obstacle.
				UpdateDynamicObstacle(id, position, dynamicObstacles[id].Radius);
			}
		}

		public void RemoveDynamicObstacle(int id)
		{
			if (dynamicObstacles.ContainsKey(id))
			{
				dynamicObstacles.Remove(id);
			}
		}

		private void FixedUpdate()
		{
			// Reading the target first lets movement and attack in this tick share it. Movement
			// runs before attack so enemies that reach range this tick are already listed for
			// AttackSwarmUpdate.
			targetPosition = scenarioManager.GetEnemyTargetPosition();
			MoveSwarmUpdate();
			AttackSwarmUpdate();
			DeadSwarmUpdate();
			vocalSlowUpdate.ProceedOnFixedUpdate();
			// Inside FixedUpdate, Unity's Time.deltaTime returns the fixed step, which the
			// renderer timers count down by.
			EnableRandererUpdate();
		}

		private MobStats GetEnemyByName(string enemyName)
		{
			return database.GetMobStats(enemyName);
		}

		private void StartEnemyDie(EnemyContainer container, bool byHeadshot)
		{
			// Guards against starting the death sequence twice.
			if (container.IsDead)
			{
				return;
			}
			if (byHeadshot)
			{
				// A headshot always uses the animator death state on the live model.
				container.AnimatorController.UpdateAnimationState(EnemyAnimationState.Die, 2, true);
			}
			else if (container.Stats.DieModelPrefabList != null && container.Stats.DieModelPrefabList.Count > 0 && Random.Range(0f, 1f) < 0.5f)
			{
				// With death prefabs available, half of the other deaths swap in a separate pooled
				// death model and hide the live one. The model's current state length becomes
				// DeadAnimationLength, so DeadSwarmUpdate does not query the hidden animator, and
				// the model goes back to the pool after that length plus 3 seconds.
				GameObject diePrefab = container.Stats.DieModelPrefabList[Random.Range(0, container.Stats.DieModelPrefabList.Count)];
				GameObject dieModel = poolManager.GetFromPool(diePrefab);
				dieModel.transform.position = container.InitedObject.transform.position;
				dieModel.transform.rotation = container.InitedObject.transform.rotation;
				float length = dieModel.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length;
				container.DeadAnimationLength = length;
				poolManager.ReturnToPoolWithDelay(dieModel, length + 3f);
				container.InitedObject.SetActive(false);
			}
			else
			{
				container.AnimatorController.UpdateAnimationState(EnemyAnimationState.Die, -1, true);
			}
			// Turns off the colliders so further shots pass through the dying enemy.
			for (int i = 0; i < container.HittableComponents.Length; i++)
			{
				Hittable hittable = container.HittableComponents[i];
				hittable.HittableCollider.enabled = false;
			}
			container.IsDead = true;
			enemyInDeadState.Add(container);
			soundManager.Play("Enemy/Dying", container.Position);
			// Drops the pickup one unit above the enemy's position.
			pickUpManager.DropPickUp(container.Stats.PickUpStuff.GetDtopStuff(), container.Position + Vector3.up);
		}

		private void EndEnemyDie(EnemyContainer container)
		{
			// Stops the looping move sound, which would otherwise keep playing after the model is
			// pooled.
			soundManager.Stop(container.MoveSoundId);
			idToEnemyContainers.Remove(container.ID);
			containers.Remove(container);
			// Guards against an enemy whose sector ID was never registered in enemiesSectors.
			if (enemiesSectors.ContainsKey(container.CurrentSectorInfo.ID))
			{
				enemiesSectors[container.CurrentSectorInfo.ID].Remove(container.ID);
			}
			enemyInAttackState.Remove(container);
			enemyInDeadState.Remove(container);
			// The model stays in the scene for 3 more seconds before going back to the pool.
			poolManager.ReturnToPoolWithDelay(container.InitedObject, 3f);
			scenarioManager.GetEventsProcessor().EnemyKilled(container.EnemyType);
		}

		private void RandomVocal()
		{
			// Each time the slow update fires, there is a 20% chance that one random enemy,
			// possibly a dying one, plays a vocal.
			if (containers.Count != 0 && Random.Range(0f, 1f) < 0.2f)
			{
				soundManager.Play("Enemy/Vocal", containers[Random.Range(0, containers.Count)].Position);
			}
		}

		/// <summary>
		/// The timer is checked before it is decremented. With 0.25 seconds and a 0.02 step,
		/// renderers appear on the 14th call.
		/// </summary>
		private void EnableRandererUpdate()
		{
			if (enemyContainerWithDisabledRanderes.Count <= 0)
			{
				return;
			}
			foreach (EnemyContainer enemyContainer in enemyContainerWithDisabledRanderes)
			{
				if (enemyContainer.RendersEnableTimer <= 0f)
				{
					Renderer[] renderers = enemyContainer.Renderers;
					foreach (Renderer renderer in renderers)
					{
						renderer.enabled = true;
						enemyContainerWithDisabledRanderesToDelete.Add(enemyContainer);
					}
				}
				enemyContainer.RendersEnableTimer -= Time.deltaTime;
			}
			// Removal is deferred because a list cannot be changed while foreach iterates over it.
			foreach (EnemyContainer containerToDelete in enemyContainerWithDisabledRanderesToDelete)
			{
				enemyContainerWithDisabledRanderes.Remove(containerToDelete);
			}
			enemyContainerWithDisabledRanderesToDelete.Clear();
		}

		private void MoveSwarmUpdate()
		{
			for (int i = 0; i < containers.Count; i++)
			{
				EnemyContainer enemyContainer = containers[i];
				if (enemyContainer.IsDead)
				{
					continue;
				}
				// Enemy types with zero movement speed never move or steer; they only idle.
				if (enemyContainer.Stats.MovementSpeed == 0f)
				{
					enemyContainer.AnimatorController.UpdateAnimationState(EnemyAnimationState.Idle);
					continue;
				}
				GameObject initedObject = enemyContainer.InitedObject;
				// By default an enemy follows the path direction stored for its current sector.
				Vector3 moveDirection = enemyContainer.CurrentSectorInfo.Direction;
				float speed = enemyContainer.Stats.MovementSpeed;
				float distanceToTarget = Vector3.Distance(initedObject.transform.position, targetPosition);
				// For example, AttackRange 1.5 and Radius 0.5 give an attack distance of 2 and a
				// close band from 2 to 4.
				float attackDistance = enemyContainer.Stats.AttackRange + enemyContainer.Stats.Radius;
				float closeDistance = attackDistance + 2f;
				// In range the enemy stops, faces the target and starts or keeps attacking.
				if (distanceToTarget <= attackDistance)
				{
					speed = 0f;
					moveDirection = targetPosition - initedObject.transform.position;
					EnemyAttack(enemyContainer);
				}
				else
				{
					// Out of range it steers around nearby enemies, unwalkable neighbour sectors
					// and every dynamic obstacle.
					List<EnemyContainer> nearbyEnemies = FillNearbyEnemiesList(enemyContainer.ID, enemyContainer.AroundSectorsInfo);
					List<Obstacle> collisionObjectList = FillCollisionObjectList(nearbyEnemies, enemyContainer.AroundSectorsInfo);
					collisionObjectList.AddRange(dynamicObstacles.Values);
					moveDirection = GetAvoidanceVector(enemyContainer, moveDirection, distanceToTarget, collisionObjectList);
				}
				// Crowding rule: with at least 6 enemies attacking, an enemy in the close band is
				// capped at speed 1. After 8 seconds in the band it stops, faces the target and
				// idles.
				if (distanceToTarget > attackDistance && distanceToTarget <= closeDistance && enemyInAttackState.Count >= 6)
				{
					int closeSpeed;
					if (Time.time - enemyContainer.EnterInCloseStateTime > 8f)
					{
						closeSpeed = 0;
						moveDirection = targetPosition - initedObject.transform.position;
						enemyContainer.AnimatorController.UpdateAnimationState(EnemyAnimationState.Idle);
					}
					else
					{
						closeSpeed = 1;
					}
					speed = Mathf.Min(closeSpeed, speed);
					// -1 marks "not in the close band"; the first tick in the band records the
					// entry time.
					if (enemyContainer.EnterInCloseStateTime == -1f)
					{
						enemyContainer.EnterInCloseStateTime = Time.time;
					}
				}
				else
				{
					enemyContainer.EnterInCloseStateTime = -1f;
				}
				// Position and facing only change while the animator reports a state that allows
				// movement.
				if (enemyContainer.AnimatorController.InAvaibleToMoveState())
				{
					// 1 when already facing the move direction, 0 when facing away. For example,
					// at 90 degrees it is 0.5, which halves forward speed and makes the turn 1.5
					// times faster.
					float directionFactor = 1f - Mathf.Abs(Vector3.SignedAngle(moveDirection, initedObject.transform.forward, Vector3.up)) / 180f;
					if (moveDirection != Vector3.zero)
					{
						moveDirection = Vector3.Slerp(initedObject.transform.forward, moveDirection, Time.deltaTime * speed * (1f + (1f - directionFactor)));
						// Drops the vertical component so the model stays upright.
						initedObject.transform.forward = Vector3.Scale(moveDirection, Vector3.right + Vector3.forward);
					}
					Vector3 offset = moveDirection.normalized * Time.deltaTime * speed * directionFactor;
					Vector3 newPosition = initedObject.transform.position + offset;
					// Eases height toward the sector's stored height instead of snapping to it.
					float height = Mathf.Lerp(newPosition.y, enemyContainer.CurrentSectorInfo.Height, Time.deltaTime * speed * directionFactor);
					newPosition = new Vector3(newPosition.x, height, newPosition.z);
					initedObject.transform.position = newPosition;
					// Re-registers the sector after every move so neighbour lookups and flow
					// direction follow the enemy.
					ControllEnemySector(enemyContainer);
				}
				if (speed != 0f)
				{
					EnemyAnimatorController animatorController = enemyContainer.AnimatorController;
					int run;
					// Below speed 2 the move animation walks, at 2 or more it runs.
					if (speed < 2f)
					{
						run = 0;
					}
					else
					{
						run = 1;
					}
					animatorController.UpdateAnimationState(EnemyAnimationState.Move, run);
					// A MoveSoundId of 0 means no move sound is playing.
					if (enemyContainer.MoveSoundId == 0 && null != enemyContainer.InitedObject)
					{
						enemyContainer.MoveSoundId = soundManager.Play("Move/Enemy", enemyContainer.InitedObject.transform);
					}
				}
				else if (enemyContainer.MoveSoundId != 0)
				{
					soundManager.Stop(enemyContainer.MoveSoundId);
					enemyContainer.MoveSoundId = 0;
				}
			}
		}

		private void AttackSwarmUpdate()
		{
			for (int i = 0; i < enemyInAttackState.Count; i++)
			{
				EnemyContainer enemyContainer = enemyInAttackState[i];
				if (enemyContainer.IsDead)
				{
					continue;
				}
				// -1 means the attack has ended. The enemy leaves the list and the loop stops, so
				// the remaining entries wait for the next tick.
				if (enemyContainer.AnimatorController.TimeSinceStartAttack == -1f)
				{
					enemyInAttackState.Remove(enemyContainer);
					break;
				}
				float attackAnimationLength = enemyContainer.AnimatorController.GetAttackAnimationLength();
				// -1 means the attack clip length is not known yet.
				if (attackAnimationLength == -1f)
				{
					continue;
				}
				// Damage lands once per attack, a quarter into the clip (for example 0.3 s of a
				// 1.2 s clip). AttackConfirmed blocks repeats, and the reset before that point
				// re-arms the next swing.
				if (enemyContainer.AnimatorController.TimeSinceStartAttack >= attackAnimationLength / 4f)
				{
					if (!enemyContainer.AnimatorController.AttackConfirmed)
					{
						playerManager.HitPlayer(enemyContainer.Damage, enemyContainer.Position);
						soundManager.Play("Enemy/Attack", enemyContainer.Position);
						// The integer range gives 1 to 99, so this plays for 19 of 99 values.
						if (Random.Range(1, 100) < 20)
						{
							soundManager.Play("Hit/PlayerVocal", enemyContainer.Position);
						}
						gameUiController.EmitBlood();
						cameraManager.StartCameraEffect(CameraEffect.Hit);
						enemyContainer.AnimatorController.AttackConfirmed = true;
					}
				}
				else
				{
					enemyContainer.AnimatorController.AttackConfirmed = false;
				}
				Vector3 to = targetPosition - enemyContainer.InitedObject.transform.position;
				Vector3 forward = enemyContainer.InitedObject.transform.forward;
				// Keeps turning an attacking enemy toward the target while it is more than 5
				// degrees off.
				if (Vector3.Angle(to, forward) > 5f)
				{
					enemyContainer.InitedObject.transform.forward = Vector3.Scale(Vector3.Slerp(forward, to, Time.deltaTime * 4f), Vector3.right + Vector3.forward);
				}
			}
		}

		private void DeadSwarmUpdate()
		{
			for (int i = 0; i < enemyInDeadState.Count; i++)
			{
				EnemyContainer enemyContainer = enemyInDeadState[i];
				if (enemyContainer.EnterInDeadStateTime == -1f)
				{
					// -1 marks the first tick in the dead state.
					enemyContainer.EnterInDeadStateTime = Time.time;
				}
				if (enemyContainer.DeadAnimationLength == -1f)
				{
					// Takes the length from the animator unless the special death model already
					// set it; while it is still -1 the enemy waits.
					enemyContainer.DeadAnimationLength = enemyContainer.AnimatorController.GetDeadAnimationLength();
					if (enemyContainer.DeadAnimationLength == -1f)
					{
						continue;
					}
				}
				// Enemies are removed once half their death animation has passed, for example 1
				// second into a 2 second clip.
				if (!(Time.time - enemyContainer.EnterInDeadStateTime <= enemyContainer.DeadAnimationLength / 2f))
				{
					EndEnemyDie(enemyContainer);
				}
			}
		}

		private void EnemyAttack(EnemyContainer enemyContainer)
		{
			enemyContainer.AnimatorController.UpdateAnimationState(EnemyAnimationState.Attack);
			// Called on every tick while in range; the Contains check keeps the list free of
			// duplicates.
			if (!enemyInAttackState.Contains(enemyContainer))
			{
				enemyInAttackState.Add(enemyContainer);
			}
		}

		/// <summary>
		/// Returns the neighbour sectors plus the sector itself in a shared buffer that the next
		/// call overwrites.
		/// </summary>
		private List<int> FillAroundSectorsList(int sector)
		{
			aroundSectorsCache.Clear();
			pathManager.GetAroundSectorsNonAlloc(sector, ref aroundSectorsCache);
			aroundSectorsCache.Add(sector);
			return aroundSectorsCache;
		}

		/// <summary>
		/// Excludes the enemy itself. Dying enemies stay registered in sectors until EndEnemyDie,
		/// so they still count as neighbours.
		/// </summary>
		private List<EnemyContainer> FillNearbyEnemiesList(int mainID, List<SectorInfo> aroundSectors)
		{
			nearbyEnemiesCache.Clear();
			for (int i = 0; i < aroundSectors.Count; i++)
			{
				SectorInfo sectorInfo = aroundSectors[i];
				List<int> sectorEnemies;
				if (!enemiesSectors.TryGetValue(sectorInfo.ID, out sectorEnemies))
				{
					continue;
				}
				for (int j = 0; j < sectorEnemies.Count; j++)
				{
					int enemyID = sectorEnemies[j];
					if (enemyID != mainID)
					{
						nearbyEnemiesCache.Add(idToEnemyContainers[enemyID]);
					}
				}
			}
			return nearbyEnemiesCache;
		}

		/// <summary>
		/// Treats each neighbour as a circle of its stat radius and each unwalkable neighbour
		/// sector as a circle of the sector size.
		/// </summary>
		private List<Obstacle> FillCollisionObjectList(List<EnemyContainer> nearbyEnemies, List<SectorInfo> aroundSectors)
		{
			nearbyObstaclesCache.Clear();
			for (int i = 0; i < nearbyEnemies.Count; i++)
			{
				EnemyContainer enemyContainer = nearbyEnemies[i];
				Obstacle enemyObstacle = default(Obstacle);
				enemyObstacle.Position = enemyContainer.Position;
				enemyObstacle.Radius = enemyContainer.Stats.Radius;
				nearbyObstaclesCache.Add(enemyObstacle);
			}
			for (int j = 0; j < aroundSectors.Count; j++)
			{
				SectorInfo sectorInfo = aroundSectors[j];
				if (!sectorInfo.IsWalkable)
				{
					Obstacle sectorObstacle = default(Obstacle);
					sectorObstacle.Position = sectorInfo.Position;
					sectorObstacle.Radius = sectorInfo.Radius;
					nearbyObstaclesCache.Add(sectorObstacle);
				}
			}
			return nearbyObstaclesCache;
		}

		private Vector3 GetAvoidanceVector(EnemyContainer mainContainer, Vector3 moveDirection, float distanceToTarget, List<Obstacle> nearbyObstacles)
		{
			// Holds the last chosen direction for 0.2 seconds, so a new one is not computed on
			// every tick.
			if (Time.time - mainContainer.SetDirectionTime < 0.2f)
			{
				return mainContainer.LastDirection;
			}
			Vector3 position = mainContainer.Position;
			Vector3 rightDirection = moveDirection;
			Vector3 leftDirection = moveDirection;
			nearbyObstaclesComparer.MainPosition = position;
			nearbyObstaclesComparer.MoveDirection = moveDirection;
			// Sorts obstacles by their angle from the heading, smallest first, so obstacles near
			// the heading deflect the candidate directions first.
			nearbyObstacles.Sort(nearbyObstaclesComparer);
			for (int i = 0; i < nearbyObstacles.Count; i++)
			{
				Obstacle obstacle = nearbyObstacles[i];
				Vector3 to = obstacle.Position - position;
				to.Normalize();
				// Skips obstacles farther away than the target that lie within 20 degrees of the
				// heading.
				if (Vector3.Distance(obstacle.Position, position) > distanceToTarget && Vector3.Angle(to, moveDirection) < 20f)
				{
					continue;
				}
				float radius = obstacle.Radius;
				// Clamping distance to at least the radius keeps the Asin argument at or below 1.
				float distance = Mathf.Max(Vector3.Distance(position, obstacle.Position), radius);
				float angleToObstacle = Vector3.Angle(rightDirection, to) * ((float)System.Math.PI / 180f);
				// Half-angle of the cone the obstacle covers, for example radius 1 at distance 2
				// gives asin(0.5), 30 degrees.
				float avoidAngle = Mathf.Asin(radius / distance);
				if (angleToObstacle < avoidAngle)
				{
					// Turns the obstacle direction by the cone angle about up to get the tangent
					// on one side. Later obstacles are tested against this already deflected
					// direction.
					rightDirection = Quaternion.AngleAxis(avoidAngle * 57.29578f, Vector3.up) * to;
					VisualDebug.DrawRay(position, rightDirection, new Color(0f, 2f * (float)(i + 1) / (float)nearbyObstacles.Count, 0f));
				}
				angleToObstacle = Vector3.Angle(leftDirection, to) * ((float)System.Math.PI / 180f);
				if (angleToObstacle < avoidAngle)
				{
					leftDirection = Quaternion.AngleAxis((0f - avoidAngle) * 57.29578f, Vector3.up) * to;
					VisualDebug.DrawRay(position, leftDirection, new Color(2f * (float)(i + 1) / (float)nearbyObstacles.Count, 0f, 0f));
				}
			}
			VisualDebug.DrawRay(position, rightDirection, Color.yellow);
			VisualDebug.DrawRay(position, leftDirection, Color.cyan);
			// A negative value means the right candidate deviates less from the heading.
			float angleDifference = Vector3.Angle(moveDirection, rightDirection) - Vector3.Angle(moveDirection, leftDirection);
			// When both sides deviate about equally and point nearly opposite ways, the enemy's
			// handedness settles the choice.
			if (Mathf.Abs(angleDifference) < 5f && Vector3.Angle(leftDirection, rightDirection) > 175f)
			{
				moveDirection = ((!mainContainer.IsRightHander) ? leftDirection : rightDirection);
			}
			else
			{
				moveDirection = ((!(angleDifference < 0f)) ? leftDirection : rightDirection);
			}
			mainContainer.LastDirection = moveDirection;
			mainContainer.SetDirectionTime = Time.time;
			return moveDirection;
		}

		private void ControllEnemySector(EnemyContainer container)
		{
			int sector = pathManager.GetSector(container.Position);
			// Outside the grid or in an unwalkable sector, the enemy keeps its previous
			// registration and sector data.
			if (sector < 0 || !pathManager.IsSectorWalkable(sector))
			{
				return;
			}
			// -1 means the enemy has no sector registered yet.
			if (container.CurrentSectorInfo.ID != -1)
			{
				enemiesSectors[container.CurrentSectorInfo.ID].Remove(container.ID);
			}
			List<int> sectorEnemies;
			if (!enemiesSectors.TryGetValue(sector, out sectorEnemies))
			{
				sectorEnemies = new List<int>();
				enemiesSectors.Add(sector, sectorEnemies);
			}
			sectorEnemies.Add(container.ID);
			container.CurrentSectorInfo.ID = sector;
			container.CurrentSectorInfo.Height = pathManager.GetHeight(container.Position);
			container.CurrentSectorInfo.IsWalkable = pathManager.IsSectorWalkable(sector);
			container.CurrentSectorInfo.Direction = pathManager.GetDirection(container.Position);
			// Neighbour data is rebuilt on every call, including calls where the sector did not
			// change.
			container.AroundSectorsInfo.Clear();
			List<int> aroundSectors = FillAroundSectorsList(sector);
			for (int i = 0; i < aroundSectors.Count; i++)
			{
				int aroundSector = aroundSectors[i];
				container.AroundSectorsInfo.Add(new SectorInfo
				{
					ID = aroundSector,
					IsWalkable = pathManager.IsSectorWalkable(aroundSector),
					Position = pathManager.GetSectorPosition(aroundSector),
					Radius = pathManager.GetSectorSize()
				});
			}
		}

				/// <summary>
				/// Circle on the ground used by steering: either a neighbour enemy, an unwalkable
				/// sector or a dynamic obstacle.
				/// </summary>
				private struct Obstacle
		{
			public Vector3 Position;

			public float Radius;
		}

				/// <summary>
				/// Orders obstacles by angle between the heading and the direction to each
				/// obstacle; MainPosition and MoveDirection are set before each sort.
				/// </summary>
				private class NearbyObstaclesComparer : IComparer<Obstacle>
		{
						public Vector3 MainPosition;

						public Vector3 MoveDirection;

			public int Compare(Obstacle x, Obstacle y)
			{
				Vector3 from = x.Position - MainPosition;
				Vector3 from2 = y.Position - MainPosition;
				// The float difference is reduced to its sign, so only the order matters and not
				// how far apart the angles are.
				return (int)Mathf.Sign(Vector3.Angle(MoveDirection, from) - Vector3.Angle(MoveDirection, from2));
			}
		}
	}

}
