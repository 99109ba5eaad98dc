using Brarorix.Concept.Round.Camera.Behaviour;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Camera
{
    public interface ICameraManager : IBean
    {
        /// <summary>
        /// Returns a Transform rather than void, so callers get one back when setting the target.
        /// </summary>
        Transform SetFollowTarget(Transform targetTransform);

        /// <summary>
        /// Modes are selected by a string name, the same type ICameraBehaviour.GetName returns.
        /// </summary>
        void SetMode(string modeName);

        void ResetMode();

        Transform GetFollowTarget();
        ICameraBehaviour GetCurrentMode();

        /// <summary>
        /// Set a cursor position within the game camera view
        /// </summary>
        void SetCrosshairPosition(Vector2 normalizedPosition);

        /// <summary>
        /// the method of getting a ray from 
        /// the current crosshair position
        /// </summary>
        Ray GetShootRay();

        Vector3 GetGameCameraPosition();

        Vector3 GetGameCameraForward();

        Vector3 InverseTransformDirectionToCamera(Vector3 direction);

        Quaternion GetGameCameraRotation();

        /// <summary>
        /// Written as UnityEngine.Camera because Camera alone would resolve to this namespace.
        /// </summary>
        UnityEngine.Camera GetUICamera();

        UnityEngine.Camera GetMainCamera();

        void StartCameraEffect(CameraEffect effectType);
        void StopCameraEffect();
        /// <summary>
        /// Two stop overloads: one without a type and one for a specific CameraEffect.
        /// </summary>
        void StopCameraEffect(CameraEffect effectType);

        void StartControllPlayerLookDirection();

        void StopControllPlayerLookDirection();
    }
}
