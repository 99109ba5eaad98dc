/*
 * Moves the player along a route through BaseMovementAssistant with player-specific settings and
 * adds player effects on top. Each frame, after the base route step, it keeps only the yaw of the
 * rotation, runs the camera's Run effect above a set speed and keeps the path direction map
 * current. Route and route-point changes pass the current segment to the available-area manager.
 * On starting to slow down at the final point it reports to the scenario and asks for a full
 * direction-map rebuild next frame, centred on a custom target if one was set.
 */
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.MovementAssistant;
using Brarorix.Concept.Round.Path;
using Brarorix.Concept.Round.Scenario;
using Brarorix.Concept.Round.AvaliableArea;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Player {
    public class PlayerMovementAssistant : BaseMovementAssistant {
        /// <summary>
        /// Shared by every instance; passed to the base constructor.
        /// </summary>
        private static readonly MovementAssistantSettings Settings = new MovementAssistantSettings()
        {
            MinDistanceForMove = 3f,
            MinDistanceForMoveToLastRoutPoint = 2f,
            MoveVectorLerpRateOnMoveState = 1.5f,
            CalculateSpeedDeltaTime = 0.5f,
            StopDelay = 0.25f,
            HighEquatingOffset = 1.5f,
            IsRotateTarget = false,
            IsSetYCoordinate = true,
            RotateSpeed = 3f
        };

        /// <summary>
        /// Speed above which the Run camera effect is active.
        /// </summary>
        private const float SpeedForCameraEffect = 2f;

        private readonly IScenarioManager scenarioManager;
        private readonly ICameraManager cameraManager;
        private readonly IAvaliableAreaManager avaliableAreaManager;
        private readonly IPathManager pathManager;
        private readonly PlayerAnimatorController animatorController;

        /// <summary>
        /// True while an asynchronous map rebuild is pending, so no second rebuild starts; the
        /// rebuild callback clears it.
        /// </summary>
        private bool directionMapOnRebild;
        private bool needGlobalUpdateDirectionMap;
        private int lastSector;
        private Vector3 customTarget;
        private bool hasCustomTarget;

        public PlayerMovementAssistant(PlayerAnimatorController playerAnimatorController, Transform targetTransform, InjectroContext currentContext) : base(currentContext, targetTransform, Settings) {
            animatorController = playerAnimatorController;
            scenarioManager = currentContext.GetBean<IScenarioManager>();
            cameraManager = currentContext.GetBean<ICameraManager>();
            avaliableAreaManager = currentContext.GetBean<IAvaliableAreaManager>();
            pathManager = currentContext.GetBean<IPathManager>();
        }

        public override void MovementOnRouteUpdate() {
            base.MovementOnRouteUpdate();

            UpdatePosition();
            UpdateRotation();

            if (LastCalculatedSpeed > SpeedForCameraEffect) {
                cameraManager.StartCameraEffect(CameraEffect.Run);
            }
            else {
                cameraManager.StopCameraEffect(CameraEffect.Run);
            }

            if (pathManager.DirectionsMapInited()) {
                UpdateDirectionMap((int) avaliableAreaManager.GetAreaRadius());
            }
        }

        /// <summary>
        /// The route must have at least one point, since newRoute[0] is read for the first segment
        /// from the current position.
        /// </summary>
        public override void SetRoute(Transform[] newRoute) {
            base.SetRoute(newRoute);
            avaliableAreaManager.RoutePointUpdated(Target.position, newRoute[0].position);
        }

        public void SetCustomTarget(Vector3 target) {
            customTarget = target;
            hasCustomTarget = true;
        }


        /// <summary>
        /// Reports the segment from the previous to the current point, e.g. index 2 gives points 1
        /// to 2. It returns when the index reaches the route length and assumes an index of at
        /// least 1 otherwise.
        /// </summary>
        protected override void RoutePointChanged() {
            if ((CurrentRoutePointIndex + 1) > CurrentRoute.Length) {
                return;
            }

            var pos1 = CurrentRoute[CurrentRoutePointIndex - 1].transform.position;
            var pos2 = CurrentRoute[CurrentRoutePointIndex].transform.position;
            avaliableAreaManager.RoutePointUpdated(pos1, pos2);
        }

        protected override void OnStartSlowDown() {
            scenarioManager.GetEventsProcessor().PlayerReachedFinalRoutePoint();
            avaliableAreaManager.DisableTargetEffect();
            needGlobalUpdateDirectionMap = true;
        }

        protected override void OnStopAtLastRoutePoint() {
            animatorController.UpdateAnimationState(PlayerAnimationState.Idle);
            cameraManager.StopCameraEffect();
        }

        /// <summary>
        /// Keeps only the Y angle, so (10, 45, 5) becomes (0, 45, 0) and the player stays upright.
        /// </summary>
        private void UpdateRotation(){
            Target.localEulerAngles = Vector3.Scale(Target.localEulerAngles, Vector3.up);
        }
        

        /// <summary>
        /// A pending full rebuild takes priority and uses the custom target once before clearing
        /// it. Otherwise the map is rebuilt locally in a radius-by-radius area when the player
        /// enters a new sector.
        /// </summary>
        private void UpdateDirectionMap(int radius) {
             if (directionMapOnRebild) {
                return;
            }

            var sector = PathManager.GetSector(Target.position);
            if (needGlobalUpdateDirectionMap) {
                directionMapOnRebild = true;
                var pos = hasCustomTarget ? customTarget : Target.position;
                hasCustomTarget = false;
                pathManager.RebuildMapAsync(pos, () => {
                    directionMapOnRebild = false;
                });


                needGlobalUpdateDirectionMap = false;
            }
            else if (lastSector != sector) {
                directionMapOnRebild = true;
                lastSector = sector;
                pathManager.RebuildMapAsync(Target.position, new Vector2Int(radius, radius), () => {
                    directionMapOnRebild = false;
                });
            }
        }
    }
}
