using UnityEngine;

namespace Brarorix.Concept.Round.Camera.Behaviour
{
    public interface ICameraBehaviour
    {
        /// <summary>
        /// Camera needs access to this posture,
        /// to control size and near clip plane
        /// </summary>
        CameraPosture ProceedCameraPosture(
            Transform target,
            CameraPosture currentPosture,
            Vector2 input);

        /// <summary>
        /// Enabled behaviour has own name/id
        /// </summary>
        /// <returns>behaviour name</returns>
        string GetName();

        /// <summary>
        /// target defaults to null, so an implementation must handle activation without a target.
        /// </summary>
        void OnActivate(ICameraDummy cameraDummy, Transform target = null);

        void OnDeactivate();

        void LookOnDirection(Vector3 newDirection);

        void SetSpeedMultipler(float value);
    }
}
