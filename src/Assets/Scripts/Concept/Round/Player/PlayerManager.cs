/*
 * Runs the single player character for a round. After injection, PostResolved warms the pools,
 * spawns the player model at the scenario start point, builds the animator controller and movement
 * assistant around it, and wires movement input into moveVector. Update then drives route movement
 * and animation each frame. Damage and healing go through ChangeHP, which clamps HP, raises the HP
 * event, reports to the scenario and starts or stops the low-HP sounds. Reaching zero HP swaps the
 * animated model for a pooled ragdoll posed to match it, so most getters then act on the ragdoll.
 */
using System;
using Brarorix.Concept.Common;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.Input;
using Brarorix.Concept.Round.MovementAssistant;
using Brarorix.Concept.Round.Path;
using Brarorix.Concept.Round.PickUp;
using Brarorix.Concept.Round.Scenario;
using Brarorix.Concept.Round.AvaliableArea;
using Brarorix.Concept.Round.SuperAbilities;
using Brarorix.Injectro.Core;
using UnityEngine;
using Time = UnityEngine.Time;

namespace Brarorix.Concept.Round.Player
{
    [Singleton]
    [PostResolveDependency(typeof(IPoolManager))]
    public class PlayerManager : MonoBehaviour, IPlayerManager, IPostResolved
    {
        [Inject]
        private IPoolManager poolManager;

        [Inject]
        private IScenarioManager scenarioManager;

        [Inject]
        private ICameraManager cameraManager;

        [Inject]
        private ILoadSceneManager loadSceneManager;

        [Inject]
        private ISoundManager soundManager;

        [Inject]
        private InjectroContext context;

        [Inject]
        private IInputManager inputManager;

        [Inject]
        private IPickUpManager pickUpManager;

        [Inject]
        private IAbilityManager abilityManager;

        /// <summary>
        /// Path under the player model root, used with Transform.Find; if the hierarchy differs,
        /// playerChest stays null.
        /// </summary>
        private const string ChestPath = "metarig/hips/spine/chest";
        /// <summary>
        /// Floor for HP while invincible, so damage can never bring HP to zero and trigger death.
        /// </summary>
        private const float InvincibleMinHp = 0.1f;
        /// <summary>
        /// Seconds after the last shot during which an idle player still reports MoveState.Shoot.
        /// </summary>
        private const float MoveStateChangeDelay = 2f;

        public float PlayerMaxHP;

        /// <summary>
        /// Fraction of PlayerMaxHP at or below which the low-HP sounds play, e.g. 0.3 of 100 gives
        /// 30.
        /// </summary>
        public float PlayerLowHPRatio = 0.3f;

        /// <summary>
        /// Seconds without new damage after which LowHpSoundTurnOff stops the low-HP sounds.
        /// </summary>
        public float LowHPSoundTime = 5f;
        public GameObject PlayerModel;
        public GameObject PlayerRagdoll;
        private EventController<PlayerHPChangedEvent> eventController;
        private PlayerMovementAssistant movementAssistant;
        private float currentHP;
        /// <summary>
        /// Sound id of the breathing loop; 0 means the low-HP sounds are not playing, and this id
        /// alone serves as that flag for both sounds.
        /// </summary>
        private int lowHpSoundId1;
        private int lowHpSoundId2;
        /// <summary>
        /// Time of the last damage taken, reset by every negative ChangeHP so the low-HP sounds
        /// keep playing while hits keep coming.
        /// </summary>
        private float lowHpSountStart;
        private SlowUpdateProc lowHpSoundProc;

        private bool isAlive;
        private GameObject currentPlayerObject;

        private Transform playerChest;

        private WeaponPlacehodler weaponPlacehodler;
        private GameObject currentWeaponModel;
        private Transform currentWeaponMuzzle;
        private PlayerAnimatorController animatorController;
        private IKReceiver ikReceiver;
        private int currentRoutePointIndex;
        private bool isInvincible;
        private Vector2 moveVector;
        /// <summary>
        /// Time.time of the last PlayerShoot, read by GetMoveState.
        /// </summary>
        private float lastShootTime;

        public void PostResolved()
        {
            // Pools must be set up before InitPlayer draws the player model from them.
            eventController = new EventController<PlayerHPChangedEvent>(loadSceneManager, true);

            poolManager.InitPoolingPrefab(PlayerModel, 2);
            poolManager.InitPoolingPrefab(PlayerRagdoll, 2);

            InitPlayer();
            currentHP = PlayerMaxHP;
            isAlive = true;
            // Runs LowHpSoundTurnOff periodically; it is advanced only from FixedUpdate.
            lowHpSoundProc = new SlowUpdateProc(LowHpSoundTurnOff, InvincibleMinHp);

            // Input only stores the axis values; Update hands moveVector to the animator
            // controller each frame.
            inputManager.SubscribeToInputEvent(InputType.VerticalMove, y => { moveVector.y = y; });
            inputManager.SubscribeToInputEvent(InputType.HorizontalMove, x => { moveVector.x = x; });
        }

        public bool IsPlayerAlive()
        {
            return isAlive;
        }

        public bool AvaibleToShoot()
        {
            return isAlive && abilityManager.AvailableToShoot();
        }

        public float GetCurrentPlayerHP()
        {
            return currentHP;
        }

        public float GetMaxPlayerHP()
        {
            return PlayerMaxHP;
        }

        /// <summary>
        /// Keeps a recently firing player in the Shoot state: if the assistant reports Idle and the
        /// last shot was 1.2 s ago, the result is Shoot; at 2.5 s it is Idle. Non-idle states pass
        /// through unchanged.
        /// </summary>
        public MoveState GetMoveState()
        {
            var state = movementAssistant.GetMoveState();

            if (state == MoveState.Idle)
            {
                state = Time.time - lastShootTime < MoveStateChangeDelay ? MoveState.Shoot : MoveState.Idle;
            }

            return state;
        }

        public Vector3 GetCurrentPlayerPosition()
        {
            return currentPlayerObject.transform.position;
        }

        #region ChangeHpActions

        public void HitPlayer(float damage, Vector3 hitPoint)
        {
            ChangeHP(-damage);
        }

        public void HealPlayer(float amount)
        {
            ChangeHP(amount);
        }

        #endregion

        #region PlayerModelManipulation

        /// <summary>
        /// The previous weapon model goes back to the pool before the new one is taken. The new
        /// model must contain a WeaponMuzzle, inactive ones included, or reading its transform
        /// throws.
        /// </summary>
        public void SetWeapon(WeaponConfig weapon)
        {
            if (currentWeaponModel != null)
            {
                poolManager.ReturnToPool(currentWeaponModel);
            }

            var prefab = weapon.GameModel;
            currentWeaponModel = poolManager.GetFromPool(prefab);
            // worldPositionStays false makes the model take the placeholder's position and
            // rotation through its own local offsets.
            currentWeaponModel.transform.SetParent(weaponPlacehodler.transform, false);
            currentWeaponMuzzle = currentWeaponModel.GetComponentInChildren<WeaponMuzzle>(true).transform;
            animatorController.SetWeaponConfig(weapon);

            soundManager.Play("Weapon/Change", currentWeaponModel.transform, 1f);
        }

        public void SetInvincible(bool isInvincible)
        {
            this.isInvincible = isInvincible;
        }

        public Vector3 GetMuzzlePoint()
        {
            return currentWeaponMuzzle.transform.position;
        }

        public Transform GetMuzzleTransform()
        {
            return currentWeaponMuzzle.transform;
        }
        
        public Transform GetChestTransform()
        {
            return playerChest;
        }

        /// <summary>
        /// Moves the muzzle into the player's local space, drops its forward offset and converts
        /// back, giving the muzzle point on the plane through the player origin that faces forward,
        /// e.g. local (0.3, 1.5, 0.6) becomes (0.3, 1.5, 0).
        /// </summary>
        public Vector3 GetProjectionMuzzlePoint()
        {
            var result = currentWeaponMuzzle.transform.position;
            result = currentPlayerObject.transform.InverseTransformPoint(result);
            result.z = 0f;
            result = currentPlayerObject.transform.TransformPoint(result);

            return result;
        }

        public Vector3 GetHandPosition()
        {
            Debug.LogWarning("Geting hand position is not properly implemented");

            return currentPlayerObject.transform.position + Vector3.up * 2f;
        }

        #endregion

        #region AnimatorAndMovementManipulation

        public void MoveOnRoute(Transform[] route)
        {
            movementAssistant.SetRoute(route);
        }

        public void SetCustomTarget(Vector3 target)
        {
            movementAssistant.SetCustomTarget(target);
        }

        /// <summary>
        /// Ignored after death. The movement assistant is only steered while it is moving, while
        /// the animator always gets the direction.
        /// </summary>
        public void SetPlayerLookAtDirection(Vector3 direction)
        {
            if (!isAlive)
            {
                return;
            }

            if (movementAssistant.IsMoving())
            {
                movementAssistant.SetLookAtDirection(direction);
            }

            animatorController.SetPlayerLookAtDirection(direction);
        }

        public void PlayerShoot(Vector3 hitPosition)
        {
            animatorController.UpdateAnimationState(PlayerAnimationState.Shoot);
            animatorController.SetHitPostion(hitPosition);
            lastShootTime = Time.time;
        }

        public void PlayerReload()
        {
            if (!isAlive)
            {
                return;
            }
            
            animatorController.UpdateAnimationState(PlayerAnimationState.Recharge);
        }

        public void PlayItemUsingAnimation(GoodsType itemType)
        {
            animatorController.PlayItemUsingAnimation(itemType);
        }

        public void ResetRotation(Quaternion rotation)
        {
            currentPlayerObject.transform.rotation = rotation;
        }

        public void ResetCameraFollow()
        {
            cameraManager.SetFollowTarget(currentPlayerObject.transform);
        }

        #endregion

        #region EventsListener

        public void AddListener(PlayerHPChangedEvent baseEvent, Action<PlayerHPChangedEvent> action, EventContextType eventContextType = EventContextType.Scene)
        {
            eventController.AddListener(baseEvent, action, eventContextType);
        }

        public void RemoveListener(PlayerHPChangedEvent baseEvent, Action<PlayerHPChangedEvent> action, EventContextType eventContextType = EventContextType.Scene)
        {
            eventController.RemoveListener(baseEvent, action, eventContextType);
        }

        #endregion

        /// <summary>
        /// Skips the frame until InitPlayer has run. After death animatorController is null, so
        /// only route movement keeps updating.
        /// </summary>
        private void Update()
        {
            if (currentPlayerObject == null || movementAssistant == null)
            {
                return;
            }

            movementAssistant.MovementOnRouteUpdate();

            if (animatorController != null)
            {
                animatorController.AnimationControllerUpdate();
                animatorController.UpdateMoveState(moveVector);
            }
        }

        private void FixedUpdate()
        {
            lowHpSoundProc.ProceedOnFixedUpdate();
        }

        /// <summary>
        /// Returns early while the sounds are playing and less than LowHPSoundTime has passed since
        /// the last hit; otherwise stops both sounds and clears the flag.
        /// </summary>
        private void LowHpSoundTurnOff()
        {
            if (lowHpSoundId1 != 0 && Time.time - lowHpSountStart < LowHPSoundTime)
            {
                return;
            }
            
            soundManager.Stop(lowHpSoundId1);
            soundManager.Stop(lowHpSoundId2);
            lowHpSoundId1 = 0;
        }

        #region Implementation

        /// <summary>
        /// The model root must carry an Animator, an IKReceiver and a PlayerPickUpSensor; each
        /// missing one throws. The animator controller is built first because the movement
        /// assistant takes it.
        /// </summary>
        private void InitPlayer()
        {
            Transform playerStartTransform = scenarioManager.GetPlayerStartTransform();
            currentPlayerObject = poolManager.GetFromPool(PlayerModel, playerStartTransform.position, playerStartTransform.rotation);
            weaponPlacehodler = currentPlayerObject.GetComponentInChildren<WeaponPlacehodler>();

            playerChest = currentPlayerObject.transform.Find(ChestPath);

            var animator = currentPlayerObject.GetComponent<Animator>();

            if (animator == null)
            {
                throw new Exception("Player object doesn't have animator");
            }

            ikReceiver = currentPlayerObject.GetComponent<IKReceiver>();

            if (ikReceiver == null)
            {
                throw new Exception("Player object doesn't have IKReceiver");
            }

            var pickUpComponent = currentPlayerObject.GetComponent<PlayerPickUpSensor>();

            if (pickUpComponent == null)
            {
                throw new Exception("Player object doesn't have pickUpSensor");
            }

            animatorController = new PlayerAnimatorController(animator, context);
            movementAssistant = new PlayerMovementAssistant(animatorController, currentPlayerObject.transform, context);
            pickUpComponent.Init(pickUpManager);

            ikReceiver.SetIKReactable(animatorController);
            cameraManager.SetFollowTarget(currentPlayerObject.transform);
        }

        /// <summary>
        /// Clamps the new HP between the floor and PlayerMaxHP: with max 100, HP 20 and 50 damage,
        /// HP becomes 0, or 0.1 while invincible. The event, scenario report and sound checks
        /// follow the clamp, so they always see the final value.
        /// </summary>
        private void ChangeHP(float amount)
        {
            if (amount < 0f)
            {
                lowHpSountStart = Time.time;
            }
            
            var hpMin = isInvincible ? InvincibleMinHp : 0f;
            currentHP = Mathf.Clamp(currentHP + amount, hpMin, PlayerMaxHP);

            soundManager.Play("Hit/Player", currentPlayerObject.transform, 1f);
            eventController.RaiseEvent(new PlayerHPChangedEvent());
            

            scenarioManager.GetEventsProcessor().PlayerHPChanged(currentHP);

            // Starts both sounds once on entering the low band (0 < HP ≤ max × ratio) and stops
            // them when healing lifts HP above it; at 0 HP neither branch runs, and PlayerDie
            // stops them.
            if (lowHpSoundId1 == 0 && currentHP > 0 && currentHP <= PlayerMaxHP * PlayerLowHPRatio)
            {
                lowHpSoundId1 = soundManager.Play("Player/LowHpBreathing", currentPlayerObject.transform, 1f);
                lowHpSoundId2 = soundManager.Play("Player/LowHpPulse", currentPlayerObject.transform, 1f);
            }
            else if (lowHpSoundId1 != 0 && currentHP > PlayerMaxHP * PlayerLowHPRatio)
            {
                soundManager.Stop(lowHpSoundId1);
                soundManager.Stop(lowHpSoundId2);
                lowHpSoundId1 = 0;
            }

            // The isAlive check stops later hits on a dead player from running PlayerDie again.
            if (currentHP <= 0 && isAlive)
            {
                PlayerDie();
            }
        }

        /// <summary>
        /// Replaces the animated model with a ragdoll in the same pose, returns the model to the
        /// pool and points the camera at the ragdoll before telling the scenario.
        /// </summary>
        private void PlayerDie()
        {
            isAlive = false;
            soundManager.Stop(lowHpSoundId1);
            soundManager.Stop(lowHpSoundId2);
            soundManager.Play("Player/Dying", currentPlayerObject.transform, 1f);
            var newPlayerObject = poolManager.GetFromPool(PlayerRagdoll);
            CopyTransformRecurse(currentPlayerObject, newPlayerObject);
            poolManager.ReturnToPool(currentPlayerObject);
            currentPlayerObject = newPlayerObject;
            animatorController = null;
            cameraManager.SetFollowTarget(newPlayerObject.transform);
            scenarioManager.GetEventsProcessor().PlayerDie();
        }

        /// <summary>
        /// Copies world position, rotation and local scale, then recurses into each target child
        /// whose name matches a direct child of the source; unmatched ragdoll bones keep their own
        /// pose.
        /// </summary>
        private void CopyTransformRecurse(GameObject sourceObj, GameObject targetObj)
        {
            var targetTransform = targetObj.transform;
            var sourceTransform = sourceObj.transform;
            targetTransform.position = sourceTransform.position;
            targetTransform.rotation = sourceTransform.rotation;
            targetTransform.localScale = sourceTransform.localScale;

            for (int i = 0, c = targetTransform.childCount; i < c; i++)
            {
                var child = targetTransform.GetChild(i);
                var sourceChild = sourceTransform.Find(child.name);

                if (sourceChild)
                {
                    CopyTransformRecurse(sourceChild.gameObject, child.gameObject);
                }
            }
        }

        #endregion
    }
}
