/*
 * Camera behaviour that orbits the target at a fixed radius, turned by player input, and pulls the
 * camera in when the dummy reports an obstacle. Input adds to two angles each frame. The resulting
 * orbit point is checked through the camera dummy, and the result is eased from the current
 * posture. OnActivate must run before use, and OnDeactivate clears its state.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.Camera.Behaviour
{
    public class ControllableOrbitCameraBehaviour : MonoBehaviour, ICameraBehaviour
    {
        public float OrbitRadius = 10;
        public float UpRotationMaxSpeed = 60;
        public float RightRotationMaxSpeed = 60;

        public float PositionLerpSpeed = 1;
        public float RotationLerpSpeed = 1;

        public bool DebugMode;

        [Space(10)] public Vector3 TargetOffset;

        private ICameraDummy dummy;
        private CameraPosture lastValidPosture;
        private CameraPosture postureToCheck;

        private float obstacleOffset;
        private float currentAlphaAngle;
        private float currentBetaAngle;

        public CameraPosture ProceedCameraPosture(Transform target, CameraPosture currentPosture, Vector2 input)
        {
            var targetPos = target.position + TargetOffset;

            // Example: with UpRotationMaxSpeed 60, deltaTime 0.02 and input.x 1, the alpha angle
            // drops by 1.2 per frame. input.x is negated, input.y is not, and neither angle is
            // clamped.
            currentAlphaAngle += UpRotationMaxSpeed * Time.deltaTime * -input.x;
            currentBetaAngle += RightRotationMaxSpeed * Time.deltaTime * input.y;

            var position = targetPos +
                           CameraUtils.RotatedDir(Vector3.back, currentBetaAngle, currentAlphaAngle) * OrbitRadius;

            // Aims from the position checked on the previous frame, not from the new one.
            var lookAtVector = targetPos - postureToCheck.position;
            var rotation = lookAtVector != Vector3.zero
                ? Quaternion.LookRotation(lookAtVector, Vector3.up)
                : target.rotation;

            postureToCheck.Set(position, rotation);
            dummy.SetPosture(postureToCheck);

            if (dummy.PostureIsClear(targetPos, out obstacleOffset))
            {
                lastValidPosture.position = dummy.GetPosture().position;
            }
            else
            {
                // When blocked, the camera moves forward along its view by the obstacle offset
                // plus the dummy size. Example: an offset of 3 and a size of 0.5 move it 3.5 units
                // forward.
                lastValidPosture.position = dummy.GetPosture().position +
                                            dummy.GetPosture().rotation * Vector3.forward * obstacleOffset +
                                            dummy.GetPosture().rotation * Vector3.forward * dummy.GetSize();
            }

            // Rotation is taken from the dummy whether or not the position was blocked.
            lastValidPosture.rotation = dummy.GetPosture().rotation;
            return CameraPosture.Lerp(currentPosture, lastValidPosture, PositionLerpSpeed, RotationLerpSpeed);
        }

        public string GetName()
        {
            return CameraBehaviourNames.ControllableOrbitCameraName;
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
