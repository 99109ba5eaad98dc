/*
 * Camera behaviour that places the camera at a fixed offset from the target, aims it at the
 * target, and eases toward the last posture the camera dummy found clear. OnActivate must come
 * first, since it supplies the dummy and postures that ProceedCameraPosture uses; OnDeactivate
 * clears them.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.Camera.Behaviour
{
    public class BasicCameraBehaviour : MonoBehaviour, ICameraBehaviour
    {
        public float PositionLerpSpeed = 1;
        public float RotationLerpSpeed = 1;

        public Vector3 TargetOffset;
        public Vector3 CameraOffset;

        private ICameraDummy dummy;
        private CameraPosture lastValidPosture;
        private CameraPosture postureToCheck;

        private float obstacleOffset;
        private RaycastHit hitInfo;

        public CameraPosture ProceedCameraPosture(Transform target, CameraPosture currentPosture, Vector2 input)
        {
            var targetPosition = target.position + TargetOffset + CameraOffset;
            // Aim uses the dummy's posture from before this frame's SetPosture. A zero vector
            // falls back to the target's rotation, because LookRotation needs a non-zero
            // direction.
            var desiredDirection = target.position + TargetOffset - dummy.GetPosture().position;
            var desiredRotation = desiredDirection != Vector3.zero ? Quaternion.LookRotation(desiredDirection, Vector3.up) : target.rotation;

            postureToCheck.Set(targetPosition, desiredRotation);
            dummy.SetPosture(postureToCheck);

            // When the check fails, the last clear posture is kept, so the camera keeps easing
            // toward it rather than toward the blocked spot.
            if (dummy.PostureIsClear(target.position + TargetOffset, out obstacleOffset))
            {
                lastValidPosture.position = postureToCheck.position;
                lastValidPosture.rotation = postureToCheck.rotation;
            }

            // The two speeds are passed to CameraPosture.Lerp each frame, starting from the
            // caller's current posture.
            return CameraPosture.Lerp(currentPosture, lastValidPosture, PositionLerpSpeed, RotationLerpSpeed);

        }

        public string GetName()
        {
            return CameraBehaviourNames.BasicCameraName;
        }

        public void OnActivate(ICameraDummy cameraDummy, Transform target = null)
        {
            dummy = cameraDummy;
            postureToCheck = new CameraPosture(cameraDummy.GetPosture());
            lastValidPosture = new CameraPosture(cameraDummy.GetPosture());
        }

        public void OnDeactivate()
        {
            dummy = null;
            postureToCheck = null;
            lastValidPosture = null;
        }

        public void LookOnDirection(Vector3 newDirection)
        {
            return;
        }

        public void SetSpeedMultipler(float value)
        {
            return;
        }
    }
}
