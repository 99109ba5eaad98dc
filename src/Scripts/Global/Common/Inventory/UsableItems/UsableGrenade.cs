/*
 * Throws pooled grenades that explode after a delay and damage hittable objects nearby. UseItem
 * starts the throw animation and schedules Throw after throwingDelay. OnSlowUpdate, run through
 * slowUpdate from Update, fires a due throw, then detonates every tracked instance whose
 * DetonationTime has passed and returns it to the pool. Detonate plays the effect and sound,
 * gathers Hittable components within explosionRadius on the shooting layer mask, and passes each
 * one to the manager registered for its exact type in hitTransmitters. All timing uses
 * DateTime.Now ticks, not Unity's clock.
 */
using UnityEngine;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Common.VisualEffects;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Round.Boss;
using Brarorix.Concept.Round.Environment;
using Brarorix.Concept.Round.Pedestrians;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Shoot;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;
using System;
using System.Collections.Generic;
using Brarorix.Concept.Round.Camera;

namespace Brarorix.Concept.Round.Inventory.UsableItems
{
    public class UsableGrenade : MonoBehaviour, IUsableItem
    {
        [SerializeField]
        private float damage = 50;

        [SerializeField, SelectiveString("VisualEffect")]
        private string explosionEffectType;

        [SerializeField, SelectiveString("SoundTypes")]
        private string explosionSound;

        [SerializeField]
        private int explosionRadius = 10;

        [SerializeField]
        private GrenadeInstance grenadeInstancePrefab;

        [SerializeField]
        private float throwingDelay = 1;

        [SerializeField]
        private float detonationDelay = 1;

        [SerializeField]
        private Vector3 throwingVelocity = Vector3.forward + Vector3.up * 0.3f;

        #region Components

        private IPlayerManager playerManager;
        private ICameraManager cameraManager;
        private IPoolManager poolManager;
        private IShootManager shootManager;
        private ISwarmManager swarmManager;
        private IBossManager bossManager;
        private ISoundManager soundManager;
        private IVFXManager visualEffectsManager;
        private IEnvironmentManager environmentManager;
        private IPedestrianManager pedestrianManager;

        #endregion

        /// <summary>
        /// Grenades in flight. instancesToRemove and affectedEntities are reused buffers that are
        /// emptied after each pass.
        /// </summary>
        private List<GrenadeInstance> instances = new List<GrenadeInstance>();
        private List<GrenadeInstance> instancesToRemove = new List<GrenadeInstance>();
        private List<Hittable> affectedEntities = new List<Hittable>();
        SimpleDirectedVFXParameters effectParams = new SimpleDirectedVFXParameters();
        private Dictionary<Type, IHitTransmitter> hitTransmitters;
        /// <summary>
        /// DateTime.MaxValue means no throw is pending. Only one pending throw is kept, so using
        /// the item again before the throw moves its time instead of queuing a second grenade.
        /// </summary>
        private DateTime timeToThrow = DateTime.MaxValue;

        private const float SlowUpdateDeltaTime = 0.1f;
        private SlowUpdateProc slowUpdate;

        public void InitItem(InjectroContext context)
        {
            slowUpdate = new SlowUpdateProc(OnSlowUpdate, SlowUpdateDeltaTime);
            playerManager = context.GetBean<IPlayerManager>();
            cameraManager = context.GetBean<ICameraManager>();
            poolManager = context.GetBean<IPoolManager>();
            shootManager = context.GetBean<IShootManager>();
            swarmManager = context.GetBean<ISwarmManager>();
            bossManager = context.GetBean<IBossManager>();
            soundManager = context.GetBean<ISoundManager>();
            visualEffectsManager = context.GetBean<IVFXManager>();
            environmentManager = context.GetBean<IEnvironmentManager>();
            pedestrianManager = context.GetBean<IPedestrianManager>();

            effectParams.Set(explosionEffectType);
            InitHitTransmitters();
        }

        public GoodsType GetItemType()
        {
            return GoodsType.Grenades;
        }

        public void UseItem()
        {
            timeToThrow = DateTime.Now.AddSeconds(throwingDelay);
            playerManager.PlayItemUsingAnimation(GetItemType());
        }

        private void Throw()
        {
            var newInstance = poolManager.GetFromPool(grenadeInstancePrefab);
            // With the default detonationDelay of 1, this is 10,000,000 ticks after the throw.
            newInstance.DetonationTime = DateTime.Now.Ticks + (long) (detonationDelay * TimeSpan.TicksPerSecond);
            poolManager.AddBeforeReturnEvent(newInstance.gameObject, poolingObject => { newInstance.DetonationTime = -1; });
            newInstance.transform.position = playerManager.GetHandPosition();
            // throwingVelocity is given in camera space and rotated into the world. VelocityChange
            // adds it straight to the velocity regardless of mass, so the default (0, 0.3, 1)
            // gives about 1.04 units per second along the view.
            var resultVelocity = cameraManager.GetGameCameraRotation() * throwingVelocity;
            newInstance.Rigidbody.AddForce(resultVelocity, ForceMode.VelocityChange);
            VisualDebug.DrawRay(newInstance.transform.position, resultVelocity, Color.red);
            instances.Add(newInstance);
            timeToThrow = DateTime.MaxValue;
        }

        private void Detonate(Vector3 position)
        {
            effectParams.Position = position;
            effectParams.Direction = Vector3.forward;
            visualEffectsManager.PlayEffect(effectParams);
            soundManager.Play(explosionSound, position);
            // Selection is by collider, and an entity is kept only if a Hittable sits on the same
            // GameObject as the collider.
            var explosionHits = Physics.OverlapSphere(position, explosionRadius, shootManager.GetShootLayerMaslk());
            foreach (var hit in explosionHits)
            {
                var hittable = hit.GetComponent<Hittable>();
                if (hittable != null)
                {
                    affectedEntities.Add(hittable);
                }
            }

            if (affectedEntities.Count == 0)
            {
                return;
            }

            for (int j = 0; j < affectedEntities.Count; j++)
            {
                // The lookup uses the exact runtime type, so a Hittable whose type is not itself a
                // key, including a subclass of a listed type, takes no damage.
                if (!hitTransmitters.TryGetValue(affectedEntities[j].GetType(), out var transmitter))
                {
                    continue;
                }

                // Damage is scaled by the shoot manager's current multiplier and applied at the
                // point of the collider nearest the blast centre.
                transmitter.TransmitHit(affectedEntities[j], damage * shootManager.GetDamageMultiplier(),
                    affectedEntities[j].HittableCollider.ClosestPoint(position));
            }

            affectedEntities.Clear();
        }

        private void Update()
        {
            slowUpdate.ProceedOnFixedUpdate();
        }

        private void OnSlowUpdate()
        {
            UpdateTrowing();
            UpdateGrenadesInstances();
        }

        private void UpdateTrowing()
        {
            if (DateTime.Now >= timeToThrow)
            {
                Throw();
            }
        }

        private void UpdateGrenadesInstances()
        {
            if (instances.Count == 0)
            {
                return;
            }

            for (int i = 0; i < instances.Count; i++)
            {
                // The position is read before the instance goes back to the pool. Removal waits
                // until after the loop, so the list is not changed while it is being indexed.
                if (instances[i].DetonationTime <= DateTime.Now.Ticks)
                {
                    Detonate(instances[i].transform.position);
                    poolManager.ReturnToPool(instances[i]);
                    instancesToRemove.Add(instances[i]);
                }
            }

            if (instancesToRemove.Count == 0)
            {
                return;
            }

            for (int i = 0; i < instancesToRemove.Count; i++)
            {
                instances.Remove(instancesToRemove[i]);
            }

            instancesToRemove.Clear();
        }

        private void InitHitTransmitters()
        {
            // Three environment object types share the environment manager as their transmitter.
            hitTransmitters = new Dictionary<Type, IHitTransmitter>
            {
                { typeof(BossHittable), bossManager },
                { typeof(SwarmHittable), swarmManager },
                { typeof(BaseEnvironmentObject), environmentManager },
                { typeof(DetonateEnvironmentObject), environmentManager },
                { typeof(BreakingEnvironmentObject), environmentManager },
                { typeof(PedestrianHittable), pedestrianManager }
            };
        }
    }
}
