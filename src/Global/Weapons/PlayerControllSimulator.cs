/*
 * Plays the player automatically by raising the same input events a person would. It tracks the
 * nearest enemy, steers the camera toward its head or body, fires with random delays and spread,
 * and reloads, switches weapons and uses consumables as ammo and health run low. Work is queued as
 * delayed tasks that retry until they report success. Update drains part of the queue each frame,
 * blends the aim and drives a slower ammo and health check. StartSimulation must run first,
 * because it resolves the managers and enables Update.
 */
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.Camera.Behaviour;
using Brarorix.Injectro.Core;
using System;
using System.Collections.Generic;
using Brarorix.Concept.Global;
using Brarorix.Concept.Round.Input;
using Brarorix.Concept.Round.Inventory;
using Brarorix.Concept.Round.MovementAssistant;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Swarm;
using UnityEngine;

namespace Brarorix.Concept.Round.Player.PlayerControllSimulator
{
	public class PlayerControllSimulator : MonoBehaviour
	{
		/// <summary>
		/// Delay given to SlowUpdateProc for the ammo and health checks.
		/// </summary>
		private const float SlowUpdateDelay = 3;
		private const int CheckTaskPerFrame = 10;
		public PlayerControllSimulatorSettings PlayerControllSimulatorSettings;
		/// <summary>
		/// Pending actions; a task that fails goes back to the end of the queue.
		/// </summary>
		private readonly Queue<ControllTask> controllTasks = new Queue<ControllTask>();

		/// <summary>
		/// Aim blending: lastDirection is the aim at the last shot, newDirection points at the
		/// target, and currentDirection is the blend between them.
		/// </summary>
		private Vector3 newDirection = Vector3.forward;
		private Vector3 currentDirection = Vector3.forward;
		private Vector3 lastDirection = Vector3.forward;
		private Vector3 accuracyDirectionOffset = Vector3.zero;
		
		private IPlayerManager playerManager;
		private IInputManager inputManager;
		private ICameraManager cameraManager;
		private ISwarmManager swarmManager;
		private IInventoryManager inventoryManager;
		
		private float lastShootTime;
		private float shootDelay;
		private HardControllThirdPersonCameraBehaviour cameraBehaviour;
		private SlowUpdateProc slowUpdateProc;
		private EnemyContainerInfo targetEnemyInfo;
		private int targetEnemyID;
		private ControllTask currentTask;
		private bool isHeadShot;
		private bool isSimulate;

		/// <summary>
		/// Resolves the managers, forces the hard-controlled third-person camera, and queues the
		/// first shot plus a weapon change when the current weapon is not the preferred one.
		/// isSimulate is set last, so Update waits for all of this.
		/// </summary>
		public void StartSimulation()
		{
			playerManager = SceneContext.Instance.GetBean<IPlayerManager>();
			inputManager = SceneContext.Instance.GetBean<IInputManager>();
			cameraManager = SceneContext.Instance.GetBean<ICameraManager>();
			swarmManager = SceneContext.Instance.GetBean<ISwarmManager>();
			inventoryManager = SceneContext.Instance.GetBean<IInventoryManager>();
			cameraManager.SetMode(CameraBehaviourNames.HardControllThirdPersonCameraBehaviourName);
			cameraBehaviour = cameraManager.GetCurrentMode() as HardControllThirdPersonCameraBehaviour;
			slowUpdateProc = new SlowUpdateProc(SlowUpdate, SlowUpdateDelay);
			
			AddControllTask(TryShoot);

			var weaponConfig = inventoryManager.GetCurrentWeaponConfig();
			if (weaponConfig.ID != PlayerControllSimulatorSettings.PreferredWeaponId)
			{
				AddControllTask(ChageWeapon);
			}
			isSimulate = true;
		}

		public void StopSimulation()
		{
			controllTasks.Clear();
			gameObject.SetActive(false);
			isSimulate = false;
		}

		private void Update()
		{
			if (!isSimulate)
			{
				return;
			}
			// The target's info is fetched again each frame by id.
			targetEnemyInfo = swarmManager.GetEnemyContainerInfoByID(targetEnemyID);
			// The bound is re-read on every pass. A failing task is re-enqueued, so without new
			// tasks each queued task gets one try per frame; tasks added by a running task can run
			// in the same frame, within the 10-pass cap.
			for(int i = 0; i < Mathf.Min(CheckTaskPerFrame, controllTasks.Count); i++)
			{
				var task = controllTasks.Dequeue();
				if (!task.TryProceed())
				{
					controllTasks.Enqueue(task);
				}
			}

			if (AvailableToShoot())
			{
				CalculateAimDirection(isHeadShot? targetEnemyInfo.HeadColliderPosition : targetEnemyInfo.BodyColliderPosition);
			}
			
			slowUpdateProc.ProceedOnFixedUpdate();
			AimUpdate();
			// The camera mode is set every frame so it stays hard-controlled.
			cameraManager.SetMode(CameraBehaviourNames.HardControllThirdPersonCameraBehaviourName);
		}

		private void SlowUpdate()
		{
			UseItems();
			ChoiceOfWeapons();
			
			// While moving, a clip that is not full gets reloaded.
			if (IsMoving())
			{
				var weaponConfig = inventoryManager.GetCurrentWeaponConfig();
				if (weaponConfig[WeaponStatType.CartrigeClipSize] > weaponConfig.CartrigeAmmo)
				{
					AddControllTask(ReloadWeapon);
				}
			}
		}

		private bool AvailableToShoot()
		{
			return targetEnemyInfo.IsExist && 
			       targetEnemyInfo.CurrentHP > 0 &&
			       !IsMoving();
		}

		private bool IsMoving()
		{
			var moveState = playerManager.GetMoveState();
			return moveState == MoveState.Move || moveState == MoveState.SlowDown;
		}

		private void ChoiceOfWeapons()
		{
			var weaponConfig = inventoryManager.GetCurrentWeaponConfig();
			if (weaponConfig.CartrigeAmmo + weaponConfig.CarriedAmmo <= 0)
			{
				// The weapon change runs 1 s later.
				AddControllTask(ChageWeapon, 1);
			}
		}
		
		private void UseItems()
		{
			var weaponConfig = inventoryManager.GetCurrentWeaponConfig();
			if (weaponConfig.CartrigeAmmo + weaponConfig.CarriedAmmo == 0)
			{
				AddControllTask(AddAmmo);
			}
			
			// Heals when health falls below half of the maximum.
			if (playerManager.GetCurrentPlayerHP() < playerManager.GetMaxPlayerHP() * 0.5f)
			{
				AddControllTask(Heal);
			}
		}

		/// <summary>
		/// Returning false keeps this task queued for a retry. On success it queues the next
		/// TryShoot after shootDelay, which forms the firing loop.
		/// </summary>
		private bool TryShoot()
		{
			var weaponConfig = inventoryManager.GetCurrentWeaponConfig();
			if (weaponConfig.CartrigeAmmo <= 0)
			{
				AddControllTask(TryReloadWeapon);
				return false;
			}

			if (!AvailableToShoot())
			{
				UpdateTarget();
				return false;
			}
			weaponConfig = inventoryManager.GetCurrentWeaponConfig();
			
			inputManager.RaiseInputEvent(InputType.Shoot, 1, true);
			lastShootTime = Time.time;
			shootDelay = UnityEngine.Random.Range(PlayerControllSimulatorSettings.ShootMinMaxDelay.x, 
			PlayerControllSimulatorSettings.ShootMinMaxDelay.y);
			// The delay is never shorter than the weapon's fire interval: FireRate 4 gives 0.25 s,
			// so a random pick between 0.1 and 0.2 becomes 0.25.
			shootDelay = Mathf.Max(shootDelay, 1f  / weaponConfig[WeaponStatType.FireRate]);
			// The aim blend restarts from the direction at this shot.
			lastDirection = currentDirection;
			isHeadShot = IsHeadShot();
			UpdateTarget();
			// When this shot uses the last cartridge, a reload is queued; TryReloadWeapon waits
			// until the clip is empty.
			if (weaponConfig.CartrigeAmmo <= 1)
			{
				AddControllTask(TryReloadWeapon);
			}
			
			// Each axis gets an offset within ±(1 - AccuracyOfFire); an accuracy of 0.9 gives
			// ±0.1.
			accuracyDirectionOffset.x = GetAccuracyDirectionOffsetValue();
			accuracyDirectionOffset.y = GetAccuracyDirectionOffsetValue();
			accuracyDirectionOffset.z = GetAccuracyDirectionOffsetValue();
			AddControllTask(TryShoot, shootDelay);
			return true;
		}
		
		private bool ChageWeapon()
		{
			inputManager.RaiseInputEvent(InputType.ChangeWeapon, 1, true);
			return true;
		}
		
		private bool Heal()
		{
			inputManager.RaiseInputEvent(InputType.UseConsumableSlotTwo, 1, true);
			return true;
		}
		
		private bool AddAmmo()
		{
			inputManager.RaiseInputEvent(InputType.UseConsumableSlotOne, 1, true);
			return true;
		}

		/// <summary>
		/// Reloads only an empty clip; otherwise it returns false and stays queued.
		/// </summary>
		private bool TryReloadWeapon()
		{
			var weaponConfig = inventoryManager.GetCurrentWeaponConfig();
			if (weaponConfig.CartrigeAmmo <= 0)
			{
				inputManager.RaiseInputEvent(InputType.Reload, 1, true);
				return true;
			}
			
			return false;
		}
		
		private bool ReloadWeapon()
		{
			inputManager.RaiseInputEvent(InputType.Reload, 1, true);
			return true;
		}

		private bool IsHeadShot()
		{
			return UnityEngine.Random.Range(0, 1f) < PlayerControllSimulatorSettings.HeadShotProbability;
		}

		private void UpdateTarget()
		{
			targetEnemyID = swarmManager.GetNearestEnemyID(playerManager.GetCurrentPlayerPosition());
		}

		private void AimUpdate()
		{
			// The aim moves from the shot direction to the target plus the offset across
			// shootDelay.
			currentDirection = Vector3.Lerp(lastDirection,
				newDirection + accuracyDirectionOffset,
				Mathf.Clamp01((Time.time - lastShootTime) / shootDelay));
			cameraBehaviour.LookOnDirection(currentDirection);
		}

		private void CalculateAimDirection(Vector3 targetPosition)
		{
			newDirection = (targetPosition -
			                cameraManager.GetGameCameraPosition())
			               .normalized;
		}

		private float GetAccuracyDirectionOffsetValue()
		{
			return UnityEngine.Random.Range(-(1f - PlayerControllSimulatorSettings.AccuracyOfFire),
				1f - PlayerControllSimulatorSettings.AccuracyOfFire);
		}

		private void AddControllTask(Func<bool> task, float proceedTime = 0)
		{
			controllTasks.Enqueue(new ControllTask(task, proceedTime));
		}
		
		private class ControllTask
		{
			private readonly Func<bool> currentTask;
			private readonly float proceedTime;

			public ControllTask(Func<bool> task, float delay)
			{
				currentTask = task;
				proceedTime = Time.time + delay;
			}
			
			/// <summary>
			/// Returns false until the delay has passed, so the caller re-enqueues the task; after
			/// that it returns the task's own result.
			/// </summary>
			public bool TryProceed()
			{
				if (Time.time < proceedTime)
				{
					return false;
				}

				return currentTask.Invoke();
			}
		}
	}
}
