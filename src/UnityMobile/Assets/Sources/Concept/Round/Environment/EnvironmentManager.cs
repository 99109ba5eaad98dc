/*
 * Keeps runtime hit points for the level's environment objects and reacts to hits on them.
 * Breakable objects lose HP, survivors play a hit effect and sound, and objects at zero play a
 * destroy effect, are hidden and, if explosive, damage nearby entities. PostResolved builds a map
 * from hittable type to the manager that handles it. InitEnvironmentObjects wraps the scene's
 * LocationContent objects in containers keyed by array index, and TransmitHit finds a container
 * through the ObjectID written during that step; until a level is found, hits are ignored.
 * PlayTimelines separately restarts a set of timeline directors at random offsets.
 */
using System.Collections.Generic;
using Brarorix.Concept.Common.VisualEffects;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Round.Boss;
using Brarorix.Concept.Round.Pedestrians;
using Brarorix.Concept.Round.Shoot;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Serialization;

namespace Brarorix.Concept.Round.Environment
{
    [Singleton]
    [PostResolveDependency]
    public class EnvironmentManager : MonoBehaviour, IEnvironmentManager, IPostResolved, IHitTransmitter
    {
        [Inject] private IVFXManager visualEffectsManager;
        [Inject] private ISoundManager soundManager;
        [Inject] private ISwarmManager swarmManager;
        [Inject] private IBossManager bossManager;
        [Inject] private IShootManager shootManager;
        [Inject] private IPedestrianManager pedestrianManager;

        /// <summary>
        /// Each key equals the index in LocationContent.EnvironmentObjects, which is also stored as
        /// ObjectID; null until a level is found.
        /// </summary>
        private Dictionary<int, EnvironmentObjectContainer> environmentObjects;
        /// <summary>
        /// Looked up by exact runtime type, so a subclass of these hittables, or any environment
        /// object, has no entry.
        /// </summary>
        private Dictionary<System.Type, IHitTransmitter> hitTransmitters;

        /// <summary>
        /// Scratch list reused by each detonation and cleared afterwards.
        /// </summary>
        private readonly List<Hittable> affectedEntities = new List<Hittable>();

        /// <summary>
        /// Directors started by the previous PlayTimelines call.
        /// </summary>
        private Queue<PlayableDirector> playableDirectorsQueue;
        [SerializeField] private float disableTimeLineDistance = 500f;

        public void PostResolved()
        {
            // Needs bossManager, swarmManager and pedestrianManager, so it must run after they are
            // injected.
            InitHitTransmitters();
        }

        public void InitEnvironmentObjects()
        {
            // Uses the first LocationContent found; if there is none, or its array is null, the
            // previous dictionary stays.
            var level = FindObjectOfType<LocationContent>();
            
            if (level == null || level.EnvironmentObjects == null)
                return;
            
            // A fresh dictionary resets every HP and Destroyed flag; a null array element throws
            // in the container constructor.
            environmentObjects = new Dictionary<int, EnvironmentObjectContainer>();

            for (var i = 0; i < level.EnvironmentObjects.Length; i++)
            {
                environmentObjects.Add(i, new EnvironmentObjectContainer(level.EnvironmentObjects[i]));
                environmentObjects[i].EnvironmentObject.ObjectID = i;
            }
        }

        public void PlayTimelines(PlayableDirector[] playableDirectors)
        {
            // The previous batch is stopped and its objects are deactivated before the new batch
            // starts.
            if (playableDirectorsQueue != null)
            {
                foreach (var director in playableDirectorsQueue)
                {
                    director.Stop();
                    director.gameObject.SetActive(false);
                }
            }
            
            foreach (var director in playableDirectors)
            {
                director.Stop();

                director.timeUpdateMode = DirectorUpdateMode.GameTime;
                // Each director starts at a random point within its duration, so copies of one
                // timeline do not play in step.
                director.initialTime = Random.Range(0f, (float)director.duration);

                director.Play();
            }
            
            // Copied for the next call; the caller's array is not kept.
            playableDirectorsQueue = new Queue<PlayableDirector>(playableDirectors);
        }

        public void TransmitHit(Hittable hittable, float damage, Vector3 hitPoint)
        {
            if (environmentObjects == null)
                return;
            
            var part = hittable as BaseEnvironmentObject;

            // Hits on anything other than an environment object are ignored.
            if (part == null)
                return;

            environmentObjects.TryGetValue(part.ObjectID, out var environmentObject);
            
            // Unknown IDs and objects already destroyed are ignored, so nothing plays again after
            // destruction.
            if (environmentObject == null || environmentObject.Destroyed)
                return;

            // Uses Unity's bool conversion of an object reference. Only breakable objects lose HP;
            // others keep float.MaxValue and always play the hit effect. Example: MaxHP 30 and
            // three 10-damage hits give 20, then 10, then 0 and destruction.
            if (part as BreakingEnvironmentObject)
                environmentObject.CurrentHP -= damage;

            // The final hit plays only the destroy effect, not the hit effect.
            if (environmentObject.CurrentHP <= 0f)
            {
                DestroyObject(environmentObject);
            }
            else
            {
                HitEffect(environmentObject);
            }
        }

        private void DestroyObject(EnvironmentObjectContainer environmentObject)
        {
            if (environmentObject == null)
                return;

            var t = environmentObject.ObjectTransform;
            var position = t.position;

            var breakingObject = environmentObject.EnvironmentObject as BreakingEnvironmentObject;
            
            // Only breakable objects have destroy effects, and no other object reaches zero HP
            // through TransmitHit.
            if (breakingObject == null)
                return;

            var parameters = new SimpleDirectedVFXParameters(breakingObject.DestroyVisualEffect);
            parameters.Position = position;
            parameters.Direction = Vector3.forward;
            visualEffectsManager.PlayEffect(parameters);
            soundManager.Play(breakingObject.DestroySoundType, position);

            var detonateObject = breakingObject as DetonateEnvironmentObject;

            if (detonateObject != null)
            {
                Detonate(position, detonateObject);
            }
            
            // The object is hidden and flagged only after its explosion has been dealt.
            environmentObject.EnvironmentObject.gameObject.SetActive(false);
            environmentObject.Destroyed = true;
        }

        private void HitEffect(EnvironmentObjectContainer environmentObject)
        {
            if (environmentObject == null)
                return;

            var parameters = new SimpleDirectedVFXParameters(environmentObject.EnvironmentObject.HitVisualEffect);
            parameters.Position = environmentObject.ObjectTransform.position;
            visualEffectsManager.PlayEffect(parameters);
            soundManager.Play(environmentObject.EnvironmentObject.HitSoundType,
                environmentObject.ObjectTransform.position);
        }
        
        private void Detonate(Vector3 position, DetonateEnvironmentObject detonateEnvironmentObject)
        {
            if (detonateEnvironmentObject == null)
                return;
            
            // Gathered with the shooting layer mask, so only layers that the shoot system hits are
            // affected.
            var collidrs = Physics.OverlapSphere(position, detonateEnvironmentObject.ExplosionRadius, shootManager.GetShootLayerMaslk());
            foreach (var collider in collidrs)
            {
                var hittable = collider.GetComponent<Hittable>();
                // The exploding object itself is excluded.
                if (hittable != null && hittable != detonateEnvironmentObject)
                {
                    affectedEntities.Add(hittable);
                }
            }

            if (affectedEntities.Count == 0)
                return;

            for (var i = 0; i < affectedEntities.Count; i++)
            {
                IHitTransmitter hitTransmitter = null;
                // Types without a transmitter, including other environment objects, take no
                // damage, so explosions do not chain.
                if (!hitTransmitters.TryGetValue(affectedEntities[i].GetType(), out hitTransmitter))
                    continue;

                // Example: ExplosionDamage 40 with a multiplier of 1.5 deals 60 to each affected
                // entity.
                var damage = detonateEnvironmentObject.ExplosionDamage * shootManager.GetDamageMultiplier();
                // The hit point is the spot on the entity's collider closest to the blast center.
                hitTransmitter.TransmitHit(affectedEntities[i], damage, affectedEntities[i].HittableCollider.ClosestPoint(position));
            }

            affectedEntities.Clear();
        }

        private void InitHitTransmitters()
        {
            hitTransmitters = new Dictionary<System.Type, IHitTransmitter>()
            {
                {typeof(BossHittable), bossManager},
                {typeof(SwarmHittable), swarmManager},
                {typeof(PedestrianHittable), pedestrianManager}
            };
        }
    }

    /// <summary>
    /// Runtime state for one environment object; the component itself is changed only through
    /// ObjectID and deactivation.
    /// </summary>
    public class EnvironmentObjectContainer
    {
        public BaseEnvironmentObject EnvironmentObject;
        public float CurrentHP;
        public bool Destroyed;
        public Transform ObjectTransform;

        public EnvironmentObjectContainer(BaseEnvironmentObject environmentObject)
        {
            EnvironmentObject = environmentObject;
            ObjectTransform = environmentObject.transform;
            
            var destroyableTarget = environmentObject as BreakingEnvironmentObject;
            // Non-breakable objects get float.MaxValue, which TransmitHit never reduces.
            CurrentHP = destroyableTarget != null ? destroyableTarget.MaxHP : float.MaxValue;
        }
    }

    /// <summary>
    /// Scene component listing the level's environment objects; the array order sets their IDs.
    /// </summary>
    public class LocationContent : MonoBehaviour
    {
        public BaseEnvironmentObject[] EnvironmentObjects;
    }
}
