/*
 * Drives the game camera each frame from a set of camera behaviours found on child objects. After
 * dependency resolution, PostResolved registers the behaviours by name, wires axis and turn input,
 * finds a camera, sizes the collision dummy to the camera's near plane and activates the first
 * behaviour as the default. Every LateUpdate, the active behaviour turns the stored posture, the
 * follow target and the latest input into a new posture. The effect handler then adds rotation and
 * field of view, and the result goes to the camera and optionally to the player's look direction.
 * SetMode deactivates the old behaviour before activating the new one with the shared dummy.
 */
using System.Collections.Generic;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.RemoteConfig;
using Brarorix.Concept.Round.Camera.Behaviour;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Concept.Round.Input;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Camera
{
    [Singleton]
    [PostResolveDependency(typeof(IInputManager))]
    public class CameraManager : MonoBehaviour, ICameraManager, IPostResolved, IBean
    {
        /// <summary>
        /// Transform passed to the behaviours each frame; SetFollowTarget can swap it at runtime.
        /// </summary>
        public Transform FollowTarget;
        /// <summary>
        /// Camera moved every frame; if unassigned, PostResolved falls back to Camera.main and then
        /// to any Camera in the scene.
        /// </summary>
        public UnityEngine.Camera UnityCamera;
        public UnityEngine.Camera UICamera;

        [Inject]
        private IInputManager inputManager;
        [Inject]
        private ICameraDummy cameraDummy;
        [Inject]
        private IPlayerManager playerManager;
        [Inject]
        private IGameUIController gameUIController;
        [Inject]
        private ISwarmManager swarmManager;
        [Inject]
        private IRemoteConfigManager remoteConfigManager;

        /// <summary>
        /// First behaviour registered by InitiateBehaviours; ResetMode and PostResolved return to
        /// it.
        /// </summary>
        private ICameraBehaviour defaultBehaviour;
        /// <summary>
        /// Behaviours keyed by GetName; names must be unique because Dictionary.Add throws on a
        /// duplicate.
        /// </summary>
        private Dictionary<string, ICameraBehaviour> initiatedMods = new Dictionary<string, ICameraBehaviour>();
        private ICameraBehaviour currentBehaviour;

        private EffectHandler effectHandler = new EffectHandler();
        /// <summary>
        /// Latest horizontal (x) and vertical (y) axis values, written by input callbacks and read
        /// in LateUpdate.
        /// </summary>
        private Vector2 input;

        /// <summary>
        /// Carried from frame to frame without the effect rotation, so shakes are applied per frame
        /// and never build up in it.
        /// </summary>
        private CameraPosture currentPosture;
        /// <summary>
        /// Viewport point of the crosshair: x and y in 0..1, z the near clip distance.
        /// </summary>
        private Vector3 crosshairPosition;

        private ICameraBehaviour[] cachedBehaviours;

        /// <summary>
        /// Returns the previous target so a caller can restore it later.
        /// </summary>
        public Transform SetFollowTarget(Transform targetTransform)
        {
            var oldTarget = FollowTarget;
            FollowTarget = targetTransform;
            return oldTarget;
        }

        public void SetMode(string modeName)
        {
            // An empty name or the already active mode is ignored, so reselecting a mode does not
            // reset its state.
            if (modeName.Equals(string.Empty) || (currentBehaviour != null && currentBehaviour.GetName().Equals(modeName)))
            {
                return;
            }

            if (currentBehaviour != null)
            {
                currentBehaviour.OnDeactivate();
            }
            // An unknown name throws KeyNotFoundException here, after the current behaviour has
            // already been deactivated.
            currentBehaviour = initiatedMods[modeName];
            // The behaviour receives the shared dummy and copies its posture, so the dummy must
            // already be placed.
            currentBehaviour.OnActivate(cameraDummy, FollowTarget);
        }

        public void ResetMode()
        {
            // No behaviours were found, so there is nothing to reset to.
            if (defaultBehaviour == null)
            {
                return;
            }
            
            SetMode(defaultBehaviour.GetName());

            // The reset always gives player look control back, even if it was stopped before.
            StartControllPlayerLookDirection();
        }

        public Transform GetFollowTarget()
        {
            return FollowTarget;
        }

        public ICameraBehaviour GetCurrentMode()
        {
            return currentBehaviour;
        }

        public void SetCrosshairPosition(Vector2 normalizedPosition)
        {
            // Clamped to the viewport, e.g. (1.3, -0.2) becomes (1, 0), the bottom-right corner.
            crosshairPosition.x = Mathf.Clamp01(normalizedPosition.x);
            crosshairPosition.y = Mathf.Clamp01(normalizedPosition.y);
            crosshairPosition.z = UnityCamera.nearClipPlane;
        }

        public Ray GetShootRay()
        {
            var rayBegin = UnityCamera.ViewportPointToRay(crosshairPosition);
            return rayBegin;
        }

        public Vector3 GetGameCameraPosition()
        {
            // Without a camera, these getters return a zero vector or identity instead of
            // throwing.
            return null != UnityCamera ? UnityCamera.transform.position : Vector3.zero;
        }

        public Vector3 GetGameCameraForward()
        {
            return UnityCamera != null ? UnityCamera.transform.forward : Vector3.zero;
        }

        public Vector3 InverseTransformDirectionToCamera(Vector3 direction)
        {
            return UnityCamera != null ? UnityCamera.transform.InverseTransformDirection(direction) : Vector3.zero;
        }

        public Quaternion GetGameCameraRotation()
        {
            return UnityCamera != null ? UnityCamera.transform.rotation : Quaternion.identity;
        }

        public UnityEngine.Camera GetUICamera()
        {
            return UICamera;
        }

        public UnityEngine.Camera GetMainCamera()
        {
            return UnityCamera;
        }

        public void StartCameraEffect(CameraEffect effectType)
        {
            effectHandler.StartCameraEffect(effectType);
        }

        public void StopCameraEffect()
        {
            effectHandler.StopCameraEffect();
        }

        public void StopCameraEffect(CameraEffect effectType)
        {
            effectHandler.StopCameraEffect(effectType);
        }

        /// <summary>
        /// While true, LateUpdate turns the player to face along the camera's forward each frame.
        /// </summary>
        private bool isControllPlayerLookDirection;

        public void StartControllPlayerLookDirection()
        {
            isControllPlayerLookDirection = true;
        }

        public void StopControllPlayerLookDirection()
        {
            isControllPlayerLookDirection = false;
        }

        public void PostResolved()
        {
            // Behaviours must be registered before the SetMode call below.
            InitiateBehaviours();

            // The lambdas only store the latest axis values; LateUpdate consumes them once per
            // frame.
            inputManager.SubscribeToInputEvent(InputType.Horizontal, (f) => input.x = f);
            inputManager.SubscribeToInputEvent(InputType.Vertical, (v) => input.y = v);
            inputManager.SubscribeToInputEvent(InputType.Turn, TurnOnEnemy);

            if (UnityCamera == null)
            {
                UnityCamera = UnityEngine.Camera.main;
            }

            if (UnityCamera == null)
            {
                UnityCamera = FindObjectOfType<UnityEngine.Camera>();
            }
            
            if (UnityCamera == null)
            {
                Debug.LogErrorFormat("CameraManager can't find any Camera");
                
                // Without a camera, the dummy is not sized and no mode is set, so unless SetMode
                // is called later, LateUpdate only logs a warning.
                return;
            }

            crosshairPosition = new Vector3(0.5f, 0.5f, UnityCamera.nearClipPlane);

            currentPosture = new CameraPosture(UnityCamera.transform.position, UnityCamera.transform.rotation);

            // Distances from the near-plane centre to its right and top edges give the half
            // extents of the frustum slice; e.g. a 60° vertical field of view with near 0.3 gives
            // halfHeight = 0.3·tan 30° ≈ 0.17.
            var viewPointCenter = UnityCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, UnityCamera.nearClipPlane));
            var viewPointRight = UnityCamera.ViewportToWorldPoint(new Vector3(1f, 0.5f, UnityCamera.nearClipPlane));
            var viewPointTop = UnityCamera.ViewportToWorldPoint(new Vector3(0.5f, 1f, UnityCamera.nearClipPlane));

            var halfWidth = (viewPointRight - viewPointCenter).magnitude;
            var halfHeight = (viewPointTop - viewPointCenter).magnitude;

            // The dummy must be sized and placed before SetMode, because the behaviour copies the
            // dummy's posture on activation.
            cameraDummy.ChangeSize(halfWidth, halfHeight);
            cameraDummy.ChangeNearPlaneOffset(UnityCamera.nearClipPlane);
            cameraDummy.SetPosture(currentPosture);

            if (defaultBehaviour == null)
            {
                return;
            }

            SetMode(defaultBehaviour.GetName());
            // Remote config tuning is applied only to the behaviour active at this point, the
            // default one.
            currentBehaviour.SetSpeedMultipler((float)remoteConfigManager.GetDoubleValue(RemoteConfigParameterName.CameraAcceleration));
            effectHandler.SetHitEffectShakeAmplitudeMultipler((float) remoteConfigManager.GetDoubleValue(RemoteConfigParameterName.CameraFlinch));

            StartControllPlayerLookDirection();
        }

        /// <summary>
        /// Runs after Update, so the follow target has finished moving this frame.
        /// </summary>
        private void LateUpdate()
        {
            if (currentBehaviour == null)
            {
                Debug.LogWarningFormat("CameraBehaviour was not set!");
                return;
            }

            currentPosture = currentBehaviour.ProceedCameraPosture(FollowTarget, currentPosture, input);

            Quaternion rotation;
            float fieldOfView;
            effectHandler.GetCameraParameters(out rotation, out fieldOfView);

            UnityCamera.fieldOfView = fieldOfView;

            UnityCamera.transform.position = currentPosture.position;
            // The effect rotation multiplies on the right, so it acts in camera-local space, and
            // it is not stored back into currentPosture.
            UnityCamera.transform.rotation = currentPosture.rotation * rotation;
            
            if (isControllPlayerLookDirection)
            {
                // Uses the forward that includes the effect rotation, so shakes also sway the
                // player's facing.
                playerManager.SetPlayerLookAtDirection(UnityCamera.transform.forward);
            }

            // Debug crosses at the near-plane centre and its four corners.
            VisualDebug.DrawCross(UnityCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, UnityCamera.nearClipPlane)), 0.05f, Color.green);
            VisualDebug.DrawCross(UnityCamera.ViewportToWorldPoint(new Vector3(0, 0, UnityCamera.nearClipPlane)), 0.05f, Color.green);
            VisualDebug.DrawCross(UnityCamera.ViewportToWorldPoint(new Vector3(0, 1f, UnityCamera.nearClipPlane)), 0.05f, Color.green);
            VisualDebug.DrawCross(UnityCamera.ViewportToWorldPoint(new Vector3(1f, 1f, UnityCamera.nearClipPlane)), 0.05f, Color.green);
            VisualDebug.DrawCross(UnityCamera.ViewportToWorldPoint(new Vector3(1f, 0, UnityCamera.nearClipPlane)), 0.05f, Color.green);
        }

        private void InitiateBehaviours()
        {
            // Passing true includes inactive children; the first one returned becomes the default.
            cachedBehaviours = GetComponentsInChildren<ICameraBehaviour>(true);
            for (var i = 0; i < cachedBehaviours.Length; i++)
            {
                var modeBehaviour = cachedBehaviours[i];
                initiatedMods.Add(modeBehaviour.GetName(), modeBehaviour);
                if (defaultBehaviour == null)
                {
                    defaultBehaviour = modeBehaviour;
                }
            }
        }

        private void TurnOnEnemy(float inputValue)
        {
            // Zero input and an enemy id of -1 do not trigger a turn.
            if (inputValue == 0 || gameUIController.GetEnemyIDForTurn() == -1)
            {
                return;
            }
            
            var enemyContainerInfo = swarmManager.GetEnemyContainerInfoByID(gameUIController.GetEnemyIDForTurn());
            var direction= (enemyContainerInfo.Position - playerManager.GetCurrentPlayerPosition()).normalized;
            // The horizontal part comes from player to enemy, but y is replaced by the camera's
            // forward y to roughly keep the pitch; e.g. (0.8, 0, 0.6) with forward y -0.3 becomes
            // (0.8, -0.3, 0.6), not renormalized.
            direction.y = UnityCamera.transform.forward.y;
            currentBehaviour.LookOnDirection(direction);
        }
    }
}
