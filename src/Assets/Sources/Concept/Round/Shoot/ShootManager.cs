/*
 * Turns shoot input into hitscan shots: each bullet casts a scattered ray from the camera, then
 * casts again from the muzzle toward the first hit point. Whatever Hittable that second ray finds
 * is passed to the manager registered for its concrete type, with damage built from weapon stats,
 * body part, distance and round power. Scatter is largest right after a shot and decays over the
 * weapon's recovery time; Update feeds it to the crosshair and runs the auto-attack probe.
 * PostResolved must run before any shot to subscribe to input and build the lookup tables, and
 * WeaponChanged must run before Shoot, which reads currentWeaponConfig.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.RemoteConfig;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Menu.Options;
using Brarorix.Concept.Round.Boss;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.Environment;
using Brarorix.Concept.Round.GameplayLog;
using Brarorix.Concept.Round.Inventory;
using Brarorix.Concept.Round.Input;
using Brarorix.Concept.Round.Pedestrians;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Injectro.Core;

using Brarorix.Concept.Common.VisualEffects;

using UnityEngine;

namespace Brarorix.Concept.Round.Shoot
{

    [Singleton, PostResolveDependency(typeof(IOptionsUIController))]
    public class ShootManager : MonoBehaviour, IShootManager, IPostResolved
    {
        /// <summary>
        /// Caps both raycasts. A miss keeps this as RayLenght and puts HitPosition this far along
        /// the scattered camera ray.
        /// </summary>
        private const float MaxRayLength = 100f;
        /// <summary>
        /// Converts the scatter value, a direction offset, into the value given to
        /// SetCrosshairScatter; a scatter of 0.05 becomes 0.5.
        /// </summary>
        private const int CrosshairScatterMultipler = 10;
        /// <summary>
        /// Thresholds on per-bullet base damage (after the body part and random factors, before the
        /// range and power factors) that pick the log style in GetGameplayLogType.
        /// </summary>
        private const float MiddleDamege = 35;
        private const float BigDamege = 60;

        /// <summary>
        /// Layers that both raycasts in PerformShot test against; GetShootLayerMaslk also returns
        /// it.
        /// </summary>
        public LayerMask ShootLayerMask;

        /// <summary>
        /// Effect played at the hit point when the muzzle ray reached a Hittable.
        /// </summary>
        [SelectiveString( "VisualEffect"), SerializeField]
        private string sparksHitEffectType;

        /// <summary>
        /// Effect played when no Hittable was found, either because nothing was hit or because the
        /// collider had no Hittable component.
        /// </summary>
        [SelectiveString( "VisualEffect"), SerializeField]
        private string dustHitEffectType;

        /// <summary>
        /// Base damage factor for HittableType.Head; Body always uses 1.
        /// </summary>
        public float HeadshotDamageMultipler = 2;

        [Inject]
        private IInputManager inputManager;

        [Inject]
        private IPlayerManager playerManager;

        [Inject]
        private ISwarmManager swarmManager;

        [Inject]
        private ICameraManager cameraManager;

        [Inject]
        private IInventoryManager inventoryManager;

        [Inject]
        private ISoundManager soundManager;

        [Inject]
        private IVFXManager visualEffectsManager;

        [Inject]
        private IGameUIController gameUIController;

        [Inject]
        private IInfoStashManager infoStashManager;

        [Inject]
        private IBossManager bossManager;

        [Inject]
        private IEnvironmentManager environmentManager;

        [Inject]
        private IPreferenceManager preferenceManager;

        [Inject]
        private IRemoteConfigManager remoteConfigManager;

        [Inject]
        private IOptionsUIController optionsUiController;

        [Inject]
        private IPedestrianManager pedestrianManager;
        
        [Inject]
        private IGameplayLogManager gameplayLogManager;

        /// <summary>
        /// Null until WeaponChanged runs; Update does nothing while it is null.
        /// </summary>
        private WeaponConfig currentWeaponConfig;

        /// <summary>
        /// Time.time of the last completed Shoot. The initial -1 makes TimeSinceLastShot equal
        /// Time.time + 1, so at startup at least one second counts as already elapsed.
        /// </summary>
        private float lastShootTime = -1;
        /// <summary>
        /// Last scatter sent to the crosshair, kept so the UI is only called when the value
        /// changes.
        /// </summary>
        private float lastScatterValue = -1;

        /// <summary>
        /// Keys are exact runtime types, because Shoot looks them up with GetType(). Every Hittable
        /// subtype that can be hit must be listed with its own type, or the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<Type, IHitTransmitter> hitTransmitters;

        /// <summary>
        /// These three parameter objects are reused for every shot and changed with Set before each
        /// emit or play. WeaponChanged fixes the tracer and muzzle types, while Shoot sets the
        /// positions and the hit effect.
        /// </summary>
        private ShotTracerVFXParameters tracerParameters = new ShotTracerVFXParameters();
        private ParentedVFXParameters  muzzleFireVFXParameters = new ParentedVFXParameters();
        private SimpleDirectedVFXParameters hitParameters = new SimpleDirectedVFXParameters();

        /// <summary>
        /// External factor applied last in CalculateDamage; 1 leaves damage unchanged.
        /// </summary>
        private float damageMultiplier = 1;

        private bool IsCooldown
        {
            // With a FireRate of 10, AttackDelay is 0.1 s, so shots are refused for 0.1 s after
            // each shot.
            get { return TimeSinceLastShot < AttackDelay; }
        }

        private float TimeSinceLastShot
        {
            get
            {
                float t = Time.time - lastShootTime;
                // Clamped so cooldown and scatter never see a negative elapsed time.
                if (t < 0) t = 0f;
                return t;
            }
        }

        private float AttackDelay
        {
            // A FireRate of 5 shots per second gives a delay of 0.2 s. A FireRate of 0 gives
            // positive infinity, so IsCooldown stays true.
            get { return (1.0f / currentWeaponConfig[WeaponStatType.FireRate]); }
        }

        public void PostResolved()
        {
            // Subscribing comes before building the tables, but input reaches Shoot only after
            // this method returns, so the tables exist by the time Shoot uses them.
            inputManager.SubscribeToInputEvent(InputType.Shoot, Shoot);
            InitHitTransmitters();
            InitAutoAttack();
        }

        public void WeaponChanged()
        {
            // Forgets the previous weapon's last shot, so the new weapon starts with no cooldown
            // left over from the old one.
            lastShootTime = -1;
            currentWeaponConfig = inventoryManager.GetCurrentWeaponConfig();
            tracerParameters.Set(currentWeaponConfig.TracerType);
            muzzleFireVFXParameters.Set(currentWeaponConfig.MuzzleFireType, playerManager.GetMuzzleTransform());
        }

        public void SetDamageMultiplier(float newMultiplier)
        {
            damageMultiplier = newMultiplier;
        }

        public float GetDamageMultiplier()
        {
            return damageMultiplier;
        }
        
        public LayerMask GetShootLayerMaslk()
        {
            return ShootLayerMask;
        }
        
        /// <summary>
        /// Values below 1 from the input event are ignored. The default of 1 lets auto-attack call
        /// this directly. The cooldown, inventory and player checks all apply to both paths.
        /// </summary>
        private void Shoot(float value = 1)
        {
            if (value < 1 || IsCooldown || !inventoryManager.AvaibleToShoot() || !playerManager.AvaibleToShoot())
                return;

            Vector3 shootedPoint = Vector3.zero;

            Vector3 muzzlePoint = playerManager.GetMuzzlePoint();
            // Each pellet is cast on its own with its own random scatter. lastShootTime is updated
            // only after the loop, so all pellets of one trigger use the same spread.
            for (int i = 0; i < currentWeaponConfig.BulletsCount; i++)
            {
                ShotResult shotResult = PerformShot();
                if (shotResult.ShootedHittable != null)
                {
                    float baseDamage;
                    // With Damage 100 and BulletsCount 5, each pellet starts from a base of 20.
                    float damage = CalculateDamage(currentWeaponConfig, shotResult.ShootedHittable, shotResult.RayLenght, 
                        out baseDamage);

                    // The log shows the base damage, truncated to an int, rather than the final
                    // damage sent below.
                    GameplayLogType logType = GetGameplayLogType(baseDamage);
                    gameplayLogManager.ShowLogMassage(logType, (int)baseDamage, shotResult.HitPosition);
                    // Dispatches by exact runtime type to the manager that owns that kind of
                    // target.
                    hitTransmitters[shotResult.ShootedHittable.GetType()]
                    .TransmitHit(shotResult.ShootedHittable, damage, shotResult.HitPosition);
                    hitParameters.Set(sparksHitEffectType);
                }
                else
                {
                    
                    hitParameters.Set(dustHitEffectType);
                }

                // The tracer starts at GetMuzzlePoint, while PerformShot casts from
                // GetProjectionMuzzlePoint. A miss ends the tracer at the far end of the camera
                // ray.
                Vector3 shootDirection = shotResult.HitPosition - muzzlePoint;

                // The hit effect faces back toward the muzzle.
                hitParameters.Set(shotResult.HitPosition, -shootDirection);

                tracerParameters.Set(muzzlePoint, shootDirection.normalized, shootDirection.magnitude);
                visualEffectsManager.EmitEffect(tracerParameters);

                visualEffectsManager.PlayEffect(muzzleFireVFXParameters);
                
                shootedPoint = shotResult.HitPosition;
            }

            soundManager.Play(currentWeaponConfig.ShootSound, muzzlePoint);
                      
            // Receives the hit position of the last pellet only.
            playerManager.PlayerShoot(shootedPoint);
            // Ammo drops once per trigger, whatever the BulletsCount.
            inventoryManager.DecreaseAmmo();
            // Starts the cooldown and brings scatter back to its maximum for the next shot.
            lastShootTime = Time.time;
            
            // Played once after the loop, so only the last pellet's hit position and effect type
            // are shown.
            visualEffectsManager.PlayEffect(hitParameters);
        }
        
        private GameplayLogType GetGameplayLogType(float damage)
        {
            // The comparisons are strict: exactly 60 gives MiddleDamageLog and exactly 35 gives
            // SmollDamageLog.
            if (damage > BigDamege)
                return GameplayLogType.BigDamageLog;

            if (damage > MiddleDamege) 
                return GameplayLogType.MiddleDamageLog;
            
            return GameplayLogType.SmollDamageLog;
        }

        public void SetAutoAttackState(bool isEnabled)
        {
            // Changes the live state only; the saved preference is left as it is.
            isAutoAttack = isEnabled;
        }

        private void Update()
        {
            if (currentWeaponConfig == null)
                return;

            // Recomputed every frame, because scatter decays with time even when no shot is fired.
            float scatter = GetScatterValue(currentWeaponConfig, TimeSinceLastShot);
            if (lastScatterValue != scatter)
            {
                lastScatterValue = scatter;
                gameUIController.SetCrosshairScatter(lastScatterValue * CrosshairScatterMultipler);
            }

            AutoAttackUpdate();
        }

        private float lastAutoAttackUpdateTime;
        private bool isAutoAttack;

        /// <summary>
        /// Runs at most once per half AttackDelay; with a 0.2 s delay it probes every 0.1 s. The
        /// probe updates the crosshair even when auto-attack is off. The probe and any shot it
        /// triggers each draw their own random scatter.
        /// </summary>
        private void AutoAttackUpdate()
        {
            if (Time.time - lastAutoAttackUpdateTime < AttackDelay / 2)
                return;


            ShotResult shotResult = PerformShot();
            bool isAimed = shotResult.ShootedHittable != null;

            gameUIController.SetCrosshairState(isAimed);

            if (isAutoAttack)
            {
                if (isAimed && !IsIgnorHittable(shotResult.ShootedHittable))
                    Shoot();
            }

            lastAutoAttackUpdateTime = Time.time;
        }

        /// <summary>
        /// Environment types that the probe never fires at. Matching is by exact type.
        /// </summary>
        private List<Type> ignoreForAutoAttackHittables;

        private bool IsIgnorHittable(Hittable hittable)
        {
            return ignoreForAutoAttackHittables.Contains(hittable.GetType());
        }

        private struct ShotResult
        {
            public Hittable ShootedHittable;
            public Vector3 HitPosition;
            /// <summary>
            /// Distance from the muzzle to the hit, or MaxRayLength when the muzzle ray hits
            /// nothing.
            /// </summary>
            public float RayLenght;
        }

        private ShotResult PerformShot()
        {
            ShotResult result = new ShotResult()
            {
                HitPosition = Vector3.zero,
                RayLenght = MaxRayLength,
                ShootedHittable = null
            };

            // The camera ray finds what is under the scattered crosshair. The second ray then
            // checks what the gun actually reaches, so an obstacle between muzzle and target takes
            // the hit. If either ray misses, the result keeps its miss defaults.
            Ray cameraShootRay = cameraManager.GetShootRay();
            Vector3 muzzlePoint = playerManager.GetProjectionMuzzlePoint();

            float scatterValue = GetScatterValue(currentWeaponConfig, TimeSinceLastShot);
            Vector3 scatterVector = GetScatterVector(scatterValue);

            cameraShootRay.direction += scatterVector;

            result.HitPosition = cameraShootRay.origin + cameraShootRay.direction * MaxRayLength;

            VisualDebug.DrawRay(cameraShootRay.origin, cameraShootRay.direction * MaxRayLength, Color.red);

            RaycastHit firsHit;
            if (Physics.Raycast(cameraShootRay, out firsHit, MaxRayLength, ShootLayerMask))
            {
                RaycastHit finalHit;
                if (Physics.Raycast(muzzlePoint, (firsHit.point - muzzlePoint).normalized * MaxRayLength, 
                    out finalHit, MaxRayLength, ShootLayerMask))
                {
                    // Null when the collider has no Hittable component, which Shoot treats as a
                    // miss.
                    Hittable hittable = finalHit.collider.GetComponent<Hittable>();
                    result.ShootedHittable = hittable;
                    result.RayLenght = finalHit.distance;
                    result.HitPosition = finalHit.point;

                    Color debugColor = hittable != null ? Color.green : Color.red;
                    VisualDebug.DrawRay(muzzlePoint, ((firsHit.point - muzzlePoint).normalized + scatterVector) 
                        * MaxRayLength, debugColor);
                }
            }

            return result;
        }

        private float CalculateDamage(WeaponConfig weaponConfig, Hittable hittedObj, float shootRange, 
            out float baseDamage)
        {
            // Example: Damage 100, one bullet and a head hit with multiplier 2 give 200. A random
            // factor of 1.05 makes 210, and inside range with round power 0 the result stays 210.
            // baseDamage leaves out the range, power and external factors.
            baseDamage = weaponConfig[WeaponStatType.Damage] / weaponConfig.BulletsCount;

            float bodyPartMultipler = GetBodyPartDamageMultipler(hittedObj.HittableType);
            float chanceMultipler = UnityEngine.Random.Range(0.9f, 1.1f);
            float rangeMultiple = GetRangeDamageMultipler(shootRange, weaponConfig[WeaponStatType.Range], 
                weaponConfig.RangeModifier);
            float powerMultipler = GetPowerDamageMultipler(infoStashManager.GetRoundPower(), 
                weaponConfig[WeaponStatType.Power]);

            baseDamage *= bodyPartMultipler;
            baseDamage *= chanceMultipler;

            return baseDamage * rangeMultiple * powerMultipler * damageMultiplier;
        }

        private float GetRangeDamageMultipler(float currentRange, float weaponMaxRange, float rangeModifier)
        {
            // Within range the factor is 1. From range 20 with modifier 0.5, a hit at 20 gives 0.5
            // and a hit at 40 gives 0.5^2 = 0.25.
            if (currentRange < weaponMaxRange)
                return 1;

            float modifier = Mathf.Pow(rangeModifier, currentRange / weaponMaxRange);
            return modifier;
        }

        private float GetPowerDamageMultipler(float roundPower, float weaponPower)
        {
            // Round power 0 means no scaling and avoids dividing by zero. Otherwise weapon power
            // 50 against round power 100 gives 0.5.
            if (roundPower == 0)
                return 1;

            return weaponPower / roundPower;
        }

        private float GetBodyPartDamageMultipler(HittableType hittableType)
        {
            switch (hittableType)
            {
                case HittableType.Body:
                    return 1;
                case HittableType.Head:
                    return HeadshotDamageMultipler;
                default:
                    // Any other type throws out of Shoot before ammo is reduced.
                    throw new ArgumentOutOfRangeException("hittableType", hittableType, null);
            }
        }

        private Vector3 GetScatterVector(float scatterValue)
        {
            // Two independent offsets in [-scatterValue, scatterValue], one along each axis
            // perpendicular to the camera's forward. If forward is parallel to world right or up,
            // that cross product is zero and its axis adds nothing.
            float r1 = UnityEngine.Random.Range(-scatterValue, scatterValue);
            float r2 = UnityEngine.Random.Range(-scatterValue, scatterValue);

            Vector3 cameraForward = cameraManager.GetGameCameraForward();

            Vector3 offsetV1 = Vector3.Cross(cameraForward, Vector3.right).normalized * r1;
            Vector3 offsetV2 = Vector3.Cross(cameraForward, Vector3.up).normalized * r2;

            return offsetV1 + offsetV2;
        }

        private float GetScatterValue(WeaponConfig weaponConfig, float timeSinceLastShot)
        {
            float stability = weaponConfig[WeaponStatType.Stability];
            float startScatter = weaponConfig.StartScatter;
            float recoveryTime = weaponConfig.ScatterRecoveryTime;

            // Example: stability 10, StartScatter 0.02 and recovery 0.5 s give a full scatter of
            // 0.12. That yields 0.14 at t = 0, then 0.02 + 0.12 × 0.1 = 0.032 at t = 0.5, then
            // 0.02 after that. The decaying part falls to 10% and then drops to 0.
            float fullScatter = (1 / stability) + startScatter;

            float stabledScatter = timeSinceLastShot <= recoveryTime 
                ? Mathf.Pow(0.1f, timeSinceLastShot / recoveryTime) : 0;

            return startScatter + (fullScatter * stabledScatter);
        }

        private void InitHitTransmitters()
        {
            // The three environment object types share one transmitter, and the same three are
            // excluded from auto-attack below. Auto-attack therefore fires only at boss, swarm and
            // pedestrian targets.
            hitTransmitters = new Dictionary<Type, IHitTransmitter>()
            {
                {typeof (BossHittable), bossManager},
                {typeof (SwarmHittable), swarmManager},
                {typeof (BaseEnvironmentObject), environmentManager},
                {typeof (DetonateEnvironmentObject), environmentManager},
                {typeof (BreakingEnvironmentObject), environmentManager},
                {typeof (PedestrianHittable), pedestrianManager}
            };

            ignoreForAutoAttackHittables = new List<Type>()
            {
                typeof (BaseEnvironmentObject),
                typeof (DetonateEnvironmentObject),
                typeof (BreakingEnvironmentObject)
            };
        }

        #region Autoattack

        private void InitAutoAttack()
        {
            // Later option changes come through this scene-scoped listener and override the value
            // loaded below.
            optionsUiController.AddListener(new OptionsChengedEvent(), AutoAttackStateChanged,
                EventContextType.Scene);

            // Once the user has changed the option, their saved choice is used. Until then the
            // remote config value is used and saved, but the changed flag is not set, so remote
            // config keeps deciding on each load.
            if (preferenceManager.LoadValue(KeysContainer.OptionsKeys.IsAutoAttackChanged, false))
                isAutoAttack = preferenceManager.LoadValue(KeysContainer.OptionsKeys.IsAutoAttackKey, true);
            else
            {
                isAutoAttack = remoteConfigManager.GetBoolValue(RemoteConfigParameterName.IsAutoAttack);
                preferenceManager.SaveValue(KeysContainer.OptionsKeys.IsAutoAttackKey, isAutoAttack);
            }
        }

        private void AutoAttackStateChanged(OptionsChengedEvent optionsChengedEvent)
        {
            isAutoAttack = optionsChengedEvent.IsAutoAttack;
        }
        #endregion

    }
}
