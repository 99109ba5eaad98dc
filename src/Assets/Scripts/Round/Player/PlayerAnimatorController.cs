/*
 * Drives the player's Animator from gameplay calls: movement blend parameters and a looping move
 * sound, shoot, reload and item triggers, a weapon layer weight shaped by trapezoid curves, and
 * hand and look-at IK built from a pooled set of weapon IK points. IK and root rotation do nothing
 * until SetWeaponConfig has supplied weapon IK settings. Each frame the owner calls
 * AnimationControllerUpdate, which refreshes the layer weight, reacts to move-state changes,
 * recomputes the IK targets and turns the root. OnAnimatorIK then pushes those cached targets and
 * weights into the Animator. Timing is kept as Time.time stamps that the curves are evaluated
 * against.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.Inventory;
using Brarorix.Concept.Round.MovementAssistant;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Player
{
	public class PlayerAnimatorController : IIKReactable
	{
		/// <summary>
		/// Fraction of the reload duration given to each of the reload curve's rise and fall; for a
		/// 2 s reload each is 0.2 s.
		/// </summary>
		private const float CurveReloadUpDownTime = 0.1f;
		private const float CurveUpTime = 0.15f;
		private const float CurveDownTime = 0.2f;
		private const float IdleRotationAnimationDampTime = 0.4f;
		private const float MoveAnimationDampTime = 0.2f;
		private const float BodyIKWeight = 0.4f;
		private const float IKWeightLerpTime = 0.5f;
		private const float LookAtpointDistance = 100;
		private const string WeaponReloadAnimationName = "WeaponReload";
		private const string ItemUseAnimationName = "ItemUse";
		/// <summary>
		/// Input magnitude above which the looping move sound plays.
		/// </summary>
		private const float MoveInputMagnitudeForSoundEffect = 0.2f;
		private const float MoveDirecionSmoothSpeed = 0.2f;
		
		private readonly Animator animator;
		private readonly AnimatorOverrideController animatorOverrideController;
		/// <summary>
		/// Reusable buffer for the weapon's clip overrides, cleared before each fill in
		/// SetWeaponConfig.
		/// </summary>
		private readonly List<KeyValuePair<AnimationClip, AnimationClip>> clipOverrides;
		private readonly Transform rootTransform;
		private readonly IPoolManager poolManager;
		private readonly IPlayerManager playerManager;
		private readonly IItemManager itemManager;
		private readonly ISoundManager soundManager;

		private int forwardHash;
		private int sideHash;
		private int shootHash;
		private int turnHash;
		private int rechargeHash;
		private int itemUseHash;
		private int strafeHash;
		private int weaponReloadSpeedHash;
		
		private AnimationCurve weaponLayerWeightSmoothCurve;
		private AnimationCurve reloadWeightSmoothCurve;
		private AnimationCurve itemUseWeightSmoothCurve;
		private float weaponLayerWeight;
		private float lastUpdateweaponLayerWeightTime;
		/// <summary>
		/// Starts at float.MaxValue so before any reload the reload curve is evaluated at a large
		/// negative time, which the clamped curve maps to 0, leaving reloadIKWeight at 1.
		/// </summary>
		private float lastRechargeTime = float.MaxValue;
		private float lastShooteTime;
		/// <summary>
		/// Seconds the weapon layer stays at full weight per shot and per reload, set to 1/FireRate
		/// and 1/ReloadSpeed in SetWeaponConfig; 1 matches the hold of a freshly created curve.
		/// </summary>
		private float weaponLayerWeightShootTime = 1;
		private float weaponLayerWeightReloadTime = 1;
		private float weaponLayerWeightSmoothTime = 1;
		private float itemUseWeightSmoothStartTime;
		private float itemUseWeightSmoothTime = 1;
		private int weaponLayerWeightIndex;
		/// <summary>
		/// -1 means no move sound is playing; otherwise it holds the id from soundManager.Play,
		/// which is needed to stop that sound.
		/// </summary>
		private int moveSoundId = -1;
		/// <summary>
		/// Target of the IK fade: ikWeight moves from fromIKWeight to toIKWeight over
		/// IKWeightLerpTime, starting at lastIKWeightLerpTime.
		/// </summary>
		private float toIKWeight = 1;
		private WeaponIKSettings weaponIKSettings;
		private MoveState lastMoveState = MoveState.Idle;
		private WeaponIKPoints ikPoints;
		private Quaternion rightHandRotation;
		private Quaternion leftHandRotation;
		private Transform ikPointsTransform;
		private Vector3 rightHandPosition;
		private Vector3 leftHandPosition;
		private Vector3 rightElbowPosition;
		private Vector3 lookPosition;
		private Vector3 lookAtDirection;
		private Vector3 lastHitPostion;
		private Vector3 lookAtDirectionOffset;
		private Vector3 moveDirection;
		private Vector3 moveDirectionSmoothVelocity;
		private Vector2 moveInput;
		private float ikWeight;
		private float reloadIKWeight;
		/// <summary>
		/// Item-use curve value; it lowers the left-hand IK and is added to the weapon layer
		/// weight.
		/// </summary>
		private float doActionWeight;
		private float lastIKWeightLerpTime;
		private float fromIKWeight;
		private bool needRotateRootModel;
		private Transform weaponIKPointsParent;

		public PlayerAnimatorController(Animator playerAnimator, InjectroContext context)
		{
			poolManager = context.GetBean<IPoolManager>();
			playerManager = context.GetBean<IPlayerManager>();
			itemManager = context.GetBean<IItemManager>();
			soundManager = context.GetBean<ISoundManager>();
			animator = playerAnimator;
			rootTransform = animator.transform;
			InitHashes();
			clipOverrides = new List<KeyValuePair<AnimationClip, AnimationClip>>();
			// Wrapping the current controller in an override controller lets weapon and item clips
			// be swapped at runtime while the states and parameters stay the same.
			animatorOverrideController = new AnimatorOverrideController(animator.runtimeAnimatorController);
			animator.runtimeAnimatorController = animatorOverrideController;
			weaponLayerWeightSmoothCurve = CreateCurve();
			itemUseWeightSmoothCurve = CreateCurve();
			reloadWeightSmoothCurve = CreateCurve();
			// Sizes the item-use curve to the default ItemUse clip; a 1 s clip moves the hold end
			// to 1.15 s and the curve end to 1.35 s, so the curve lasts 1.35 s.
			UpdateCurve(animatorOverrideController[ItemUseAnimationName].length, ref itemUseWeightSmoothCurve, out itemUseWeightSmoothTime);
		}

		/// <summary>
		/// Runs in the Animator's IK pass and applies the weights and targets cached by IKUpdate.
		/// Left-hand weights are also scaled by (1 - doActionWeight) so an item animation can take
		/// over the left hand, while the right hand and elbow follow only the IK and reload
		/// weights; with ikWeight 1, reloadIKWeight 1 and doActionWeight 0.6, the left hand gets
		/// 0.4 and the right hand 1.
		/// </summary>
		public void OnAnimatorIK(int layerIndex)
		{
			ikWeight = Mathf.Clamp01(ikWeight);
			animator.SetIKPositionWeight(AvatarIKGoal.LeftHand,
				reloadIKWeight * ikWeight * (1f - doActionWeight));
			animator.SetIKRotationWeight(AvatarIKGoal.LeftHand,
				reloadIKWeight * ikWeight * (1f - doActionWeight));
			animator.SetIKHintPositionWeight(AvatarIKHint.RightElbow, reloadIKWeight * ikWeight);
			animator.SetIKPositionWeight(AvatarIKGoal.RightHand, reloadIKWeight * ikWeight);
			animator.SetIKRotationWeight(AvatarIKGoal.RightHand, reloadIKWeight * ikWeight);
			// The overall look-at weight follows ikWeight, and the body's share is 0.4 of it.
			animator.SetLookAtWeight(ikWeight, BodyIKWeight * ikWeight);
			animator.SetIKPosition(AvatarIKGoal.RightHand, rightHandPosition);
			animator.SetIKPosition(AvatarIKGoal.LeftHand, leftHandPosition);
			animator.SetIKRotation(AvatarIKGoal.RightHand, rightHandRotation);
			animator.SetIKRotation(AvatarIKGoal.LeftHand, leftHandRotation);
			animator.SetIKHintPosition(AvatarIKHint.RightElbow, rightElbowPosition);
			animator.SetLookAtPosition(lookPosition);
		}

		public void SetPlayerLookAtDirection(Vector3 direction)
		{
			lookAtDirection = direction;
		}

		/// <summary>
		/// Idle sets the blend parameters straight to zero with no damping. Recharge and Shoot
		/// restart the weapon layer curve and stretch its hold to the reload or shot duration.
		/// Recharge also stamps lastRechargeTime, which starts the reload IK dip in IKUpdate.
		/// </summary>
		public void UpdateAnimationState(PlayerAnimationState animationState)
		{
			switch (animationState)
			{
				case PlayerAnimationState.Idle:
					animator.SetFloat(forwardHash, 0);
					animator.SetFloat(sideHash, 0);
					break;
				case PlayerAnimationState.Recharge:
					animator.SetTrigger(rechargeHash);
					UpdateLastWeaponLayerWeightTime();
					lastRechargeTime = Time.time;
					UpdateCurve(weaponLayerWeightReloadTime, ref weaponLayerWeightSmoothCurve, out weaponLayerWeightSmoothTime);
					break;
				case PlayerAnimationState.Shoot:
					animator.SetTrigger(shootHash);
					UpdateLastWeaponLayerWeightTime();
					lastShooteTime = Time.time;
					UpdateCurve(weaponLayerWeightShootTime, ref weaponLayerWeightSmoothCurve, out weaponLayerWeightSmoothTime);
					break;
			}
		}

		/// <summary>
		/// The layer weight uses doActionWeight from the previous frame, because that value is
		/// refreshed last. CheckMoveStateChanged runs before IKUpdate, so a new IK fade target
		/// takes effect in the same frame.
		/// </summary>
		public void AnimationControllerUpdate()
		{
			WeaponLayerWeightUpdate();
			CheckMoveStateChanged();
			IKUpdate();
			RotateRootModel();
			
			// doActionWeight follows the item-use curve only inside its window; after that it
			// keeps the last value it was given.
			if (Time.time <= itemUseWeightSmoothStartTime + itemUseWeightSmoothTime)
			{
				doActionWeight = itemUseWeightSmoothCurve.Evaluate(Time.time - itemUseWeightSmoothStartTime);
			}
		}

		/// <summary>
		/// While not idle, the input is re-expressed against the look direction and then in the
		/// root's local space: x is taken along the flattened look direction and y along that
		/// direction turned 90° about Y. With the look along world +Z and the root facing +X, input
		/// (1, 0) becomes world (0, 0, 1) and local (-1, 0, 0), so Forward is 0 and Side is -1.
		/// </summary>
		public void UpdateMoveState(Vector2 moveVector)
		{
			if (lastMoveState != MoveState.Idle)
			{
				var rootDirectionOnPlane = Vector3.Scale(new Vector3(1, 0, 1), lookAtDirection).normalized;
				var direction = moveVector.x * rootDirectionOnPlane +
				                moveVector.y * (Quaternion.Euler(0, 90, 0) * rootDirectionOnPlane);
				// The world-space direction is kept for RotateRootModel, which turns the root
				// toward it while moving.
				moveDirection = direction;
				direction = rootTransform.InverseTransformDirection(direction);
				moveVector = new Vector2(direction.z, direction.x);
			}

			animator.SetFloat(forwardHash, moveVector.x, MoveAnimationDampTime, Time.deltaTime);
			animator.SetFloat(sideHash, moveVector.y, MoveAnimationDampTime, Time.deltaTime);
			moveInput = moveVector;
			// The sound starts once when the input magnitude rises past 0.2 and stops once when it
			// falls back; moveSoundId keeps either branch from repeating every frame.
			if (moveInput.magnitude > MoveInputMagnitudeForSoundEffect && moveSoundId == -1)
			{
				moveSoundId = soundManager.Play("Move/Player", rootTransform);
			}
			else if (moveInput.magnitude <= MoveInputMagnitudeForSoundEffect && moveSoundId != -1)
			{
				soundManager.Stop(moveSoundId);
				moveSoundId = -1;
			}
		}

		/// <summary>
		/// Applies a weapon's clip overrides, timings and IK rig. The reload curve's rise and fall
		/// are each 10% of the reload time and the hold takes the rest: ReloadSpeed 0.5 gives a 2 s
		/// reload, upDown 0.2 and stay 1.6, so the hold ends at 1.8 s and the curve ends at 2 s.
		/// </summary>
		public void SetWeaponConfig(WeaponConfig weapon)
		{
			clipOverrides.Clear();
			weapon.AnimatorOverrideControllerForPlayer.GetOverrides(clipOverrides);
			animatorOverrideController.ApplyOverrides(clipOverrides);
			var weaponReloadClip = animatorOverrideController[WeaponReloadAnimationName];
			weaponLayerWeightReloadTime = 1f / weapon[WeaponStatType.ReloadSpeed];
			weaponLayerWeightShootTime = 1f / weapon[WeaponStatType.FireRate];
			var upDownReloadTime = weaponLayerWeightReloadTime * CurveReloadUpDownTime;
			UpdateCurve(weaponLayerWeightReloadTime - upDownReloadTime * 2f, ref reloadWeightSmoothCurve, upDownReloadTime);
			// The reload speed parameter makes the clip last the whole reload: a 1.5 s clip over a
			// 2 s reload plays at 0.75.
			animator.SetFloat(weaponReloadSpeedHash, weaponReloadClip.length / weaponLayerWeightReloadTime);

			weaponIKSettings = weapon.WeaponIKSettings;

			// The previous weapon's IK points go back to the pool before new ones are taken.
			if (null != ikPointsTransform)
			{
				poolManager.ReturnToPool(ikPointsTransform);
			}

			ikPointsTransform = poolManager.GetFromPool(weaponIKSettings.IKPointsPrefab).transform;
			weaponIKPointsParent = rootTransform.Find(weaponIKSettings.WeaponRigPathway);

			// A missing rig path, or a prefab without WeaponIKPoints, throws and ends the weapon
			// setup.
			if (weaponIKPointsParent == null)
			{
				throw new Exception(weaponIKSettings.WeaponRigPathway + " not found");
			}

			ikPointsTransform.localPosition = weaponIKPointsParent.transform.position;
			ikPointsTransform.rotation =Quaternion.identity;
			ikPoints = ikPointsTransform.GetComponent<WeaponIKPoints>();
			if (ikPoints == null)
			{
				throw new Exception("IKPoints object doesn't have WeaponIKPoints");
			}
		}

		/// <summary>
		/// Stores the offset between the current aim and the direction from the weapon pivot to the
		/// hit; IKUpdate bends the aim toward it during shot scatter. Until IK points exist, the
		/// offset keeps its previous value.
		/// </summary>
		public void SetHitPostion(Vector3 hitPosition)
		{
			lastHitPostion = hitPosition;
			if (ikPoints != null && ikPoints.WeaponPivot != null)
			{
				lookAtDirectionOffset = lookAtDirection.normalized - 
				                        (lastHitPostion - ikPoints.WeaponPivot.position).normalized;
			}
		}

		/// <summary>
		/// If the item has no clip, the previous ItemUse clip and curve length are reused; the
		/// trigger and the window start happen either way.
		/// </summary>
		public void PlayItemUsingAnimation(GoodsType itemType)
		{
			var itemClip = itemManager.GetItemConfig(itemType).Animation;
			if (itemClip != null)
			{
				animatorOverrideController[ItemUseAnimationName] = itemClip;
				UpdateCurve(itemClip.length, ref itemUseWeightSmoothCurve, out itemUseWeightSmoothTime);
			}
			animator.SetTrigger(itemUseHash);
			itemUseWeightSmoothStartTime = Time.time;
		}
	
		private void IKUpdate()
		{
			if (weaponIKSettings == null)
			{
				return;
			}

			// The IK points follow the rig bone every frame.
			ikPointsTransform.position = weaponIKPointsParent.transform.position;
			// Mathf.Lerp clamps t, so 0.25 s into a fade from 0 to 1 the weight is 0.5, and after
			// 0.5 s it holds at 1.
			ikWeight = Mathf.Lerp(fromIKWeight, toIKWeight,
				(Time.time - lastIKWeightLerpTime) / IKWeightLerpTime);
			// This is 1 before and after a reload and drops to 0 during the reload hold, so the
			// hand IK lets go of the weapon while reloading.
			reloadIKWeight = 1 - reloadWeightSmoothCurve.Evaluate(Time.time - lastRechargeTime);
			Quaternion lookAtDirectionRotation;
			// Within the scatter curve's length after a shot, the aim is bent toward the hit
			// offset and the pivot is pushed back by IKRecoilShift, both scaled by the scatter
			// curve value.
			if (Time.time - lastShooteTime < weaponIKSettings.GetScatterIKWeightCurveLength())
			{
				lookAtDirectionRotation = Quaternion.LookRotation(Vector3.Lerp(lookAtDirection.normalized,
					lookAtDirection + lookAtDirectionOffset,
					weaponIKSettings.ScatterIKWeightCurve.Evaluate(Time.time - lastShooteTime)));
				ikPoints.WeaponPivot.position = Vector3.Lerp(weaponIKPointsParent.transform.position,
					weaponIKPointsParent.transform.position - ikPoints.WeaponPivot.forward * weaponIKSettings.IKRecoilShift
					, weaponIKSettings.ScatterIKWeightCurve.Evaluate(Time.time - lastShooteTime));
			}
			else
			{
				lookAtDirectionRotation = Quaternion.LookRotation(lookAtDirection);
			}
			// Keeps the aim within the limiter's range around the root's rotation.
			weaponIKSettings.RotationLimiter.ClampRotation(rootTransform.rotation, ref lookAtDirectionRotation, out needRotateRootModel);
			ikPoints.WeaponPivot.rotation = lookAtDirectionRotation;
			
			// The look target sits 100 units along the look direction from the pivot.
			lookPosition = lookAtDirection * LookAtpointDistance + ikPoints.WeaponPivot.position;
			// Hand and elbow targets are read after the pivot has been placed and rotated this
			// frame.
			rightHandPosition = ikPoints.RightHandPoint.position;
			leftHandPosition = ikPoints.LeftHandPoint.position;
			rightElbowPosition = ikPoints.RightElbowPoint.position;
			rightHandRotation = ikPoints.RightHandPoint.rotation;
			leftHandRotation = ikPoints.LeftHandPoint.rotation;
		
		}

		/// <summary>
		/// While moving, the root smoothly turns toward the move direction and the idle logic is
		/// skipped. While idle, the root's facing is compared with the flattened look direction,
		/// offset by the limiter's middle rotation, and the root turns only when that gap exceeds
		/// YLimit.
		/// </summary>
		private void RotateRootModel()
		{
			if (weaponIKSettings == null)
			{
				return;
			}
			
			if (lastMoveState != MoveState.Idle)
			{
				rootTransform.forward = Vector3.SmoothDamp(rootTransform.forward, moveDirection,
					ref moveDirectionSmoothVelocity, MoveDirecionSmoothSpeed);
				return;
			}
			
			var direction = Vector3.Scale(lookAtDirection, Vector3.right + Vector3.forward).normalized;
			// This rotation maps the look direction onto world forward, combined with
			// MiddleRotation. Applied to the root's forward, its signed angle from world forward
			// measures how far the root is from where the aim wants it.
			var rotationOnForwardPlane = Quaternion.Euler(0, Vector3.SignedAngle(direction, Vector3.forward, Vector3.up), 0)
			                             * weaponIKSettings.RotationLimiter.MiddleRotation;
			
			var directionOnPlane = rotationOnForwardPlane * rootTransform.forward;
			var angle = Vector3.SignedAngle(Vector3.forward, directionOnPlane, Vector3.up);
			if (Mathf.Abs(angle) > weaponIKSettings.RotationLimiter.YLimit)
			{
				// Turn is -angle / YLimit * 2 clamped to [-1, 1]; with YLimit 45 and an angle of
				// 60 it gives -2.67, which clamps to -1.
				animator.SetFloat(turnHash, Mathf.Clamp(-angle/ weaponIKSettings.RotationLimiter.YLimit * 2f,-1, 1),
					IdleRotationAnimationDampTime, IdleRotationAnimationDampTime);
				// The root eases toward the look direction, undoing the middle rotation, at a rate
				// of 3 × deltaTime.
				rootTransform.forward = Vector3.Lerp(rootTransform.forward, 
					Quaternion.Inverse(weaponIKSettings.RotationLimiter.MiddleRotation) *  direction,
					Time.deltaTime * 3f);
			}
			else
			{
				animator.SetFloat(turnHash, 0, 0.3f, Time.deltaTime);
			}
			
			// With noticeable input (magnitude > 0.1), the root snaps to the look direction,
			// overriding the gradual turn above.
			if (moveInput.magnitude > 0.1f)
			{
				rootTransform.forward = direction;
			}
		}

		/// <summary>
		/// Acts only when the state changes: Move fades the IK out and turns strafe off, and every
		/// other state fades the IK in and turns strafe on.
		/// </summary>
		private void CheckMoveStateChanged()
		{
			if (lastMoveState == playerManager.GetMoveState())
			{
				return;
			}

			lastMoveState = playerManager.GetMoveState();
			switch (lastMoveState)
			{
				default:
					SetIKWeight(1);
					animator.SetBool(strafeHash,true);
					break;
				case MoveState.Move:
					SetIKWeight(0);
					animator.SetBool(strafeHash,false);
					break;
			}
		}

		/// <summary>
		/// The fade restarts from the current ikWeight, so an interrupted fade continues without a
		/// jump.
		/// </summary>
		private void SetIKWeight(float value)
		{
			lastIKWeightLerpTime = Time.time;
			fromIKWeight = ikWeight;
			toIKWeight = value;
		}
		
		/// <summary>
		/// The layer weight is the curve value plus doActionWeight, so item use also raises the
		/// weapon layer.
		/// </summary>
		private void WeaponLayerWeightUpdate()
		{
			weaponLayerWeight = weaponLayerWeightSmoothCurve.Evaluate(Time.time - lastUpdateweaponLayerWeightTime);
			animator.SetLayerWeight(weaponLayerWeightIndex, weaponLayerWeight + doActionWeight);
		}

		private void UpdateCurve(float stayTime, ref AnimationCurve curve, float upDownTime)
		{
			UpdateCurve(stayTime, ref curve, out _, upDownTime, upDownTime);
		}
		
		private void UpdateCurve(float stayTime, ref AnimationCurve curve, out float curveTime)
		{
			UpdateCurve(stayTime, ref curve, out curveTime, CurveUpTime, CurveDownTime);
		}

		/// <summary>
		/// Moves only keys 2 (hold end) and 3 (curve end); keys 0 and 1 keep their times. When the
		/// curve shrinks, key 2 moves first; when it grows, key 3 moves first. That way neither key
		/// passes the other, which would reorder the keys and break the fixed indices. Example: a
		/// 0.2 s stay gives key 2 at 0.35 s and key 3 at 0.55 s, so curveTime is 0.55.
		/// </summary>
		private void UpdateCurve(float stayTime, ref AnimationCurve curve, out float curveTime, float curveUpTime, float curveDownTime)
		{
			var keyframe = curve.keys[3];
			var isCorrectOrder = curveUpTime + stayTime + curveDownTime < keyframe.time;
			
			if (isCorrectOrder)
			{
				keyframe = curve.keys[2];
				keyframe.time = curveUpTime + stayTime;
				curve.MoveKey(2, keyframe);

				keyframe = curve.keys[3];
				keyframe.time = curveUpTime + stayTime + curveDownTime;
				curve.MoveKey(3, keyframe);
			}
			else
			{
				keyframe = curve.keys[3];
				keyframe.time = curveUpTime + stayTime + curveDownTime;
				curve.MoveKey(3, keyframe);
				
				keyframe = curve.keys[2];
				keyframe.time = curveUpTime + stayTime;
				curve.MoveKey(2, keyframe);
			}
			curveTime = curve.keys[3].time;
			
		}

		/// <summary>
		/// If the last restart was less than CurveUpTime ago, the curve starts again from 0;
		/// otherwise it starts 0.15 s back, at full weight, skipping the rise. Example: a restart 2
		/// s ago gives weight 1 at once, while one 0.1 s ago gives weight 0, rising again.
		/// </summary>
		private void UpdateLastWeaponLayerWeightTime()
		{
			var differenceInTime = Time.time - lastUpdateweaponLayerWeightTime;
			lastUpdateweaponLayerWeightTime = differenceInTime < CurveUpTime ? Time.time : Time.time - CurveUpTime;
		}
		
		private void InitHashes()
		{
			forwardHash = Animator.StringToHash("Forward");
			turnHash = Animator.StringToHash("Turn");
			strafeHash = Animator.StringToHash("Strafe");
			sideHash = Animator.StringToHash("Side");
			shootHash = Animator.StringToHash("Shoot");
			rechargeHash = Animator.StringToHash("Recharge");
			itemUseHash = Animator.StringToHash(ItemUseAnimationName);
			weaponReloadSpeedHash = Animator.StringToHash("WeaponReloadSpeed");
			// Index of the layer whose weight WeaponLayerWeightUpdate sets.
			weaponLayerWeightIndex = animator.GetLayerIndex("Weapon Layer");
		}

		/// <summary>
		/// Builds a trapezoid: 0 to 1 over 0.15 s, a 1 s hold, and back to 0 over 0.2 s. Clamped
		/// wrapping holds 0 before the start and after the end. UpdateCurve depends on it having
		/// exactly four keys.
		/// </summary>
		private AnimationCurve CreateCurve()
		{
			var curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(CurveUpTime, 1),
				new Keyframe(CurveUpTime + 1f, 1), new Keyframe(CurveUpTime + 1f + CurveDownTime, 0));
			curve.postWrapMode = WrapMode.Clamp;
			curve.preWrapMode = WrapMode.Clamp;
			return curve;
		}
	}
}
