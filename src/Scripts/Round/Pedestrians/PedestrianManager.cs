/*
 * Runs pedestrian crowds around the player. Areas near the player get pedestrians from the pool,
 * which walk their looped route points and switch states at random. Hits lower a pedestrian's
 * health, and at zero it plays a death, drops pickups and reports the kill. After half of its
 * death animation it is unregistered and its object goes back to the pool. Init splits the scene's
 * areas into active and disabled lists by distance, and until it runs both lists are empty, so
 * nothing spawns. Containers are found by the ID stamped on their hittables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Common.VisualEffects;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.MobsData;
using Brarorix.Concept.Global.RemoteConfig;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Round.PickUp;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Scenario;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Brarorix.Concept.Round.Pedestrians
{
    [Singleton]
    public class PedestrianManager : MonoBehaviour, IPedestrianManager, IBean, IHitTransmitter
    {
        [SelectiveString("VisualEffect")] [SerializeField]
        private string damagedEffectType;

        [SelectiveString("VisualEffect")] [SerializeField]
        private string deathEffectType;

        [SelectiveString("VisualEffect")] [SerializeField]
        private string deathByHeadshotEffectType;

        [SelectiveString("VisualEffect")] [SerializeField]
        private string spawnVisualEffect;


        /// <summary>
        /// Radius around the player within which an area is active and may spawn pedestrians.
        /// </summary>
        [SerializeField] private float enableDistance = 100;

        [SerializeField] private MobDatabase database;

        /// <summary>
        /// Minimum (x) and maximum (y) seconds between random state changes of one pedestrian.
        /// </summary>
        [SerializeField] private Vector2 changeStateDelay;
        /// <summary>
        /// Upper bound of the random wait between spawn passes.
        /// </summary>
        private const float MaxProcedDelay = 10f;
        /// <summary>
        /// Interval passed to SlowUpdateProc for SlowUpdate.
        /// </summary>
        private const float SlowUpdatedeltaTime = 2f;
        /// <summary>
        /// Percent of MaxHP at or below which a hit plays the damage effect.
        /// </summary>
        private const float CriticalHealthPercent = 30;
        /// <summary>
        /// Chance that a death not caused by a headshot uses a separate die model.
        /// </summary>
        private const float DeathSpecialAnimationChance = 0.5f;
        /// <summary>
        /// Seconds added before pooled objects go back to the pool.
        /// </summary>
        private const float TimeToReturnToPool = 3f;
        /// <summary>
        /// Keyed by the spawn-counter ID stamped on each hittable; TransmitHit reads it and
        /// EndEnemyDie removes entries.
        /// </summary>
        private readonly Dictionary<int, PedestrianContainer> idToEnemyContainers = new Dictionary<int, PedestrianContainer>();
        private readonly List<PedestrianContainer> containers = new List<PedestrianContainer>();
        /// <summary>
        /// Pedestrians whose death has started but whose objects are not released yet;
        /// DeadSwarmUpdate works through this list.
        /// </summary>
        private readonly List<PedestrianContainer> enemyInDeadState = new List<PedestrianContainer>();

        private readonly List<PedestriansArea> pedestriansAreasToProceed = new List<PedestriansArea>();
        private readonly List<PedestriansArea> disabledPedestriansAreas = new List<PedestriansArea>();
        [Inject] private IPoolManager poolManager;
        [Inject] private IRemoteConfigManager remoteConfigManager;
        [Inject] private IPlayerManager playerManager;
        [Inject] private ISoundManager soundManager;
        [Inject] private IVFXManager visualEffectsManager;
        [Inject] private IPickUpManager pickUpManager;
        [Inject] private IScenarioManager scenarioManager;

        private PedestriansArea[] pedestriansAreas;
        /// <summary>
        /// Counter that only increases, so IDs are never reused and the dictionary Add never meets
        /// a duplicate.
        /// </summary>
        private int spawnedPedestriansCount;
        private SlowUpdateProc slowUpdateProc;
        private float nextProceedUpdateTime;
        /// <summary>
        /// Reused for every hit: the parent bone is set on each hit, and the same instance is
        /// stopped and replayed on death.
        /// </summary>
        private ParentedVFXParameters onDamageRecievedVisualEffects = new ParentedVFXParameters();
        private SimpleDirectedVFXParameters onHeadshotVisualEffect = new SimpleDirectedVFXParameters();
        


        /// <summary>
        /// Areas whose center lies within enableDistance of the player start active; the rest wait
        /// in the disabled list for SlowUpdate.
        /// </summary>
        public void Init()
        {
            pedestriansAreas = FindObjectsOfType<PedestriansArea>();

            slowUpdateProc = new SlowUpdateProc(SlowUpdate, SlowUpdatedeltaTime);
            var playerPosition = playerManager.GetCurrentPlayerPosition();
            foreach (var area in pedestriansAreas)
            {
                if (Vector3.Distance(area.Center, playerPosition) < enableDistance)
                {
                    pedestriansAreasToProceed.Add(area);
                }
                else
                {
                    disabledPedestriansAreas.Add(area);
                }
            }
        }

        /// <summary>
        /// Ignores hittables that are not pedestrians. The ID must be registered, since the
        /// dictionary indexer throws otherwise. Every hit subtracts damage, requests the Hitted
        /// animation without interrupting the current one and plays two hit sounds.
        /// </summary>
        public void TransmitHit(Hittable hittable, float damage, Vector3 hitPoint)
        {
            if (!(hittable is PedestrianHittable pedestrianHittable)) return;
            PedestrianContainer container = idToEnemyContainers[pedestrianHittable.EnemyID];
            container.CurrentHP -= damage;
            container.AnimatorController.UpdateAnimationState( EnemyAnimationState.Hitted ,emotionID: -1,avaibleToInterruptCurrentAnimation: false);
            soundManager.Play("Hit/BulletHit", hitPoint, 1f);
            

           

            // The damage effect is attached to the chest here. It only plays below the critical
            // threshold or, with its type changed, on death.
            onDamageRecievedVisualEffects.Set(damagedEffectType, container.BonesHelper.Chest);
            soundManager.Play("Hit/Enemy", hitPoint, 1f);
            // The IsDead check keeps a pedestrian from starting its death twice.
            if (container.CurrentHP <= 0 && !container.IsDead)
            {
                StartEnemyDie(container, pedestrianHittable.HittableType == HittableType.Head);
                // Stops the instance that may still be running from a critical hit before it is
                // reused for the death effect.
                visualEffectsManager.StopEffect(onDamageRecievedVisualEffects);
                if (pedestrianHittable.HittableType == HittableType.Head)
                {
                    onHeadshotVisualEffect.Set(deathByHeadshotEffectType);
                    onHeadshotVisualEffect.Set(container.BonesHelper.Head.position,Vector3.forward);
                    visualEffectsManager.PlayEffect(onHeadshotVisualEffect);
                }
                else
                {
                    onDamageRecievedVisualEffects.Set(deathEffectType);
                    visualEffectsManager.PlayEffect(onDamageRecievedVisualEffects);
                }
            }
            else if (container.CurrentHP <= container.MaxHP / 100 * CriticalHealthPercent)
            {
                visualEffectsManager.PlayEffect(onDamageRecievedVisualEffects);
            }
        }


        /// <summary>
        /// Chooses one of three deaths, then runs the shared steps: colliders off, IsDead set,
        /// queued for DeadSwarmUpdate, a sound, a pickup drop above the body and a kill event for
        /// the scenario.
        /// </summary>
        private void StartEnemyDie(PedestrianContainer container, bool byHeadshot)
        {
            if (container.IsDead) return;

            if (byHeadshot)
            {
                container.AnimatorController.UpdateAnimationState(EnemyAnimationState.Die,2,true);
            }
            else if (container.Stats.DieModelPrefabList != null && container.Stats.DieModelPrefabList.Count > 0 &&
                     Random.Range(0, 1f) < DeathSpecialAnimationChance)
            {
                // Swaps the pedestrian for a pooled die model in the same pose. The model's
                // current clip length becomes DeadAnimationLength, so DeadSwarmUpdate does not
                // query the animator, and the model returns to the pool TimeToReturnToPool seconds
                // after the clip ends.
                var dieModelPrefab = container.Stats.DieModelPrefabList[Random.Range(0, container.Stats.DieModelPrefabList.Count)];
                var obj = poolManager.GetFromPool(dieModelPrefab);
                obj.transform.position = container.InitedObject.transform.position;
                obj.transform.rotation = container.InitedObject.transform.rotation;
                var length = obj.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length;
                container.DeadAnimationLength = length;
                poolManager.ReturnToPoolWithDelay(obj, length + TimeToReturnToPool);
                container.InitedObject.SetActive(false);
            }
            else
            {
                container.AnimatorController.UpdateAnimationState(EnemyAnimationState.Die,emotionID:-1, true);
            }


            // Disabling the colliders stops further hits; SpawnPedestrian turns them back on when
            // the pooled object is reused.
            for (var i = 0; i < container.HittableComponents.Length; i++)
            {
                var enemyHittable = container.HittableComponents[i];
                enemyHittable.HittableCollider.enabled = false;
            }

            container.IsDead = true;
            enemyInDeadState.Add(container);
            soundManager.Play("Enemy/Dying", container.Position, 1f);
            
            pickUpManager.DropPickUp(container.Stats.PickUpStuff.GetDtopStuff() , container.Position + Vector3.up);
            scenarioManager.GetEventsProcessor().EnemyKilled(container.EnemyType);
           
        }




        /// <summary>
        /// Each frame runs in this order: the slow tick (state changes and area reactivation),
        /// spawning, movement, then death bookkeeping.
        /// </summary>
        private void Update()
        {
            slowUpdateProc?.ProceedOnFixedUpdate();
            ProceedUpdate();
            MoveUpdate();
            DeadSwarmUpdate();
        }

        /// <summary>
        /// Runs at random intervals of 0 to 10 s. Each run drops areas that are now out of range
        /// and spawns at most one pedestrian in each remaining area that is under its cap.
        /// </summary>
        private void ProceedUpdate()
        {
            if (nextProceedUpdateTime > Time.time) return;
            nextProceedUpdateTime = Time.time + Random.Range(0, MaxProcedDelay);
            var playerPosition = playerManager.GetCurrentPlayerPosition();
            for (int index = 0; index < pedestriansAreasToProceed.Count ; index++)
            {
                PedestriansArea area = pedestriansAreasToProceed[index];
                if (Vector3.Distance(area.Center, playerPosition) > enableDistance)
                {
                    disabledPedestriansAreas.Add(area);
                    pedestriansAreasToProceed.Remove(area);
                    continue;
                }

                if (area.Count >= area.PedestrianMaxCount) continue;
                SpawnPedestrian(area.GetRandomName(), area);
            }
        }

        /// <summary>
        /// For each pedestrian whose timer has expired, picks a random PedestrianState by index and
        /// schedules the next change. Non-idle states request the Move animation with 1 for Run and
        /// 0 otherwise; the idle animation is handled by MoveUpdate.
        /// </summary>
        private void ChangeStateUpdate()
        {
            var stateNames = Enum.GetNames(typeof(PedestrianState));
            for (int index = 0; index < containers.Count; index++)
            {
                PedestrianContainer container = containers[index];
                if (container.NextPedestrianStateChangeTime <= Time.time)
                {
                    container.CurrentState = (PedestrianState) Random.Range(0, stateNames.Length);
                    container.NextPedestrianStateChangeTime = Time.time + Random.Range(changeStateDelay.x,changeStateDelay.y);
                    if (container.CurrentState != PedestrianState.Idle) container.AnimatorController.UpdateAnimationState(EnemyAnimationState.Move, container.CurrentState == PedestrianState.Run ? 1 : 0);
                }
            }
        }

        /// <summary>
        /// Each frame, moves live pedestrians toward their current route point. Idle pedestrians
        /// only keep the Idle animation. While the animator is not in a state that allows moving,
        /// the Move animation is requested and the position is left unchanged.
        /// </summary>
        private void MoveUpdate()
        {
            for (int index = 0; index < containers.Count; index++)
            {
                PedestrianContainer container = containers[index];
                if (container.IsDead) continue;
                if (container.CurrentState == PedestrianState.Idle)
                {
                    container.AnimatorController.UpdateAnimationState(EnemyAnimationState.Idle, emotionID: -1);
                    continue;
                }
                if (!container.AnimatorController.InAvaibleToMoveState())
                {
                    container.AnimatorController.UpdateAnimationState(EnemyAnimationState.Move, container.CurrentState == PedestrianState.Run ? 1 : 0);
                    continue;
                }
                var obj = container.InitedObject;
                var routePoint = container.Area.RoutPoints[container.CurrentRoutePointID];
                // Only the direction of step is used, since it is normalized below; the actual
                // speed comes from the factors on the next lines.
                var step = (routePoint.position - obj.transform.position).normalized * container.Stats.MovementSpeed *Time.deltaTime
                           * (container.CurrentState == PedestrianState.Run ? 1 : 0.25f);
                // Turns gradually toward the route point at the rate deltaTime*MovementSpeed. It
                // then moves along the current facing, at full speed when running and at 0.3 of it
                // otherwise.
                obj.transform.forward = Vector3.Lerp(obj.transform.forward, step.normalized, Time.deltaTime * container.Stats.MovementSpeed);
                obj.transform.position += (obj.transform.forward.normalized * container.Stats.MovementSpeed * Time.deltaTime * (container.CurrentState == PedestrianState.Run ? 1 : 0.3f)) ;
                var distanceToPoint = Vector3.Distance(container.InitedObject.transform.position, routePoint.position);
                // Within 1 unit of the point the next index is taken, wrapping around. With 5
                // points and direction -1, index 0 becomes -1 and then wraps to 4.
                if (distanceToPoint <= 1)
                {
                    container.CurrentRoutePointID += container.MoveDirMultipler;
                    if (container.MoveDirMultipler > 0 && container.CurrentRoutePointID >= container.Area.RoutPoints.Length)
                        container.CurrentRoutePointID = 0;
                    if (container.MoveDirMultipler < 0 && container.CurrentRoutePointID < 0)
                        container.CurrentRoutePointID = container.Area.RoutPoints.Length - 1;
                }
            }
        }

        /// <summary>
        /// Called through SlowUpdateProc; re-enables disabled areas that are back within
        /// enableDistance of the player.
        /// </summary>
        private void SlowUpdate()
        {
            ChangeStateUpdate();
            var playerPosition = playerManager.GetCurrentPlayerPosition();
            for (int index = 0; index < disabledPedestriansAreas.Count; index++)
            {
                PedestriansArea area = disabledPedestriansAreas[index];
                if (Vector3.Distance(area.Center, playerPosition) < enableDistance)
                {
                    pedestriansAreasToProceed.Add(area);
                    disabledPedestriansAreas.Remove(area);
                }
            }
        }


        /// <summary>
        /// Raises the area count first so the cap includes this spawn. The pedestrian starts at a
        /// random route point with a random direction and takes its stats from the database. Its
        /// health is scaled by the remote MobHealth value, so MaxHealth 100 with a multiplier of
        /// 1.5 gives 150.
        /// </summary>
        private void SpawnPedestrian(string enemyType, PedestriansArea area)
        {
            area.Count++;
            var enemyStats = GetEnemyByName(enemyType);
            var container = new PedestrianContainer();
            var enemyID = spawnedPedestriansCount;
            spawnedPedestriansCount++;
            container.CurrentRoutePointID = Random.Range(0, area.RoutPoints.Length);
            var position = area.RoutPoints[container.CurrentRoutePointID].position;
            soundManager.Play("SpawnFx/Simple", position, 1f);
         
            container.MoveDirMultipler = Random.Range(0, 2) != 0 ? -1 : 1;
            container.EnemyType = enemyType;
            container.Stats = enemyStats;
            container.InitedObject = poolManager.GetFromPool(enemyStats.ModelPrefab, position, Quaternion.identity);
            container.HittableComponents = container.InitedObject.GetComponentsInChildren<PedestrianHittable>();
            container.AnimatorController = new EnemyAnimatorController(container.InitedObject.GetComponent<Animator>(),
                enemyStats.AttackSpeed, enemyStats.MovementAnimationSpeed);
            var healthMultipler =
                (float) remoteConfigManager.GetDoubleValue(RemoteConfigParameterName.MobHealth);
            container.CurrentHP = container.MaxHP = enemyStats.MaxHealth * healthMultipler;
            container.BonesHelper = container.InitedObject.GetComponent<BonesHelper>();
            container.IsDead = false;
            container.Area = area;

            // Stamps the ID on every hittable so TransmitHit can find the container, and
            // re-enables colliders that an earlier death may have turned off.
            for (var i = 0; i < container.HittableComponents.Length; i++)
            {
                var enemyHittable = container.HittableComponents[i];
                enemyHittable.EnemyID = enemyID;
                enemyHittable.HittableCollider.enabled = true;
            }

            idToEnemyContainers.Add(enemyID, container);
            containers.Add(container);
            
            // The spawn effect is optional; an empty type skips it.
            if (!string.IsNullOrEmpty(spawnVisualEffect))
            {
                var parameters = new ParentedVFXParameters();
                parameters.Set(spawnVisualEffect,container.InitedObject.transform);
                visualEffectsManager.PlayEffect(parameters);
            }
        }

        private MobStats GetEnemyByName(string enemyName)
        {
            return database.GetMobStats(enemyName);
        }

        
        /// <summary>
        /// On the first frame a death is seen, records its start time and fetches the clip length
        /// if it is unknown. A -1 from the controller means the length is not available yet, so it
        /// is retried next frame. The pedestrian is released once half the length has passed, so a
        /// 2 s clip releases it after 1 s.
        /// </summary>
        private void DeadSwarmUpdate()
        {
            for (var i = 0; i < enemyInDeadState.Count; i++)
            {
                var enemy = enemyInDeadState[i];
                if (enemy.EnterInDeadStateTime == -1)
                    enemy.EnterInDeadStateTime = Time.time;
                if (enemy.DeadAnimationLength == -1)
                {
                    enemy.DeadAnimationLength = enemy.AnimatorController.GetDeadAnimationLength();
                    if (enemy.DeadAnimationLength == -1) continue;
                }

                if (Time.time - enemy.EnterInDeadStateTime > enemy.DeadAnimationLength / 2)
                {
                    EndEnemyDie(enemy);
                }
            }
        }

        /// <summary>
        /// Undoes the registration: stops the move sound, removes the container from every list,
        /// frees a slot in its area for ProceedUpdate and returns the object to the pool after a
        /// delay.
        /// </summary>
        private void EndEnemyDie(PedestrianContainer container)
        {
            soundManager.Stop(container.MoveSoundId);
            idToEnemyContainers.Remove(container.ID);
            containers.Remove(container);
            enemyInDeadState.Remove(container);
            container.Area.Count--;
            poolManager.ReturnToPoolWithDelay(container.InitedObject, TimeToReturnToPool);
        }
    }
}
