/*
 * Keeps the camera at a fixed distance behind an offset pivot on the follow target. It rotates the
 * camera from stick input or, for a short while, toward a direction set by LookOnDirection. Each
 * frame it picks a new rotation, places the shared dummy Distance behind the pivot and, when the
 * view is blocked, moves the posture forward by the dummy's obstacle offset. The result is
 * returned unsmoothed, in one CameraPosture instance reused across frames. OnActivate must run
 * before ProceedCameraPosture.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.Camera.Behaviour
{
    public class ThirdPersonCameraBehaviour : MonoBehaviour, ICameraBehaviour
    {
        /// <summary>
        /// Inspector factor, multiplied with speedMultipler, which SetSpeedMultipler sets.
        /// </summary>
        public float SpeedMult = 1;
        private float speedMultipler = 1;

        public Vector3 Offset;
        public float Distance;

        private ICameraDummy dummy;

        private CameraPosture postureToCheck;
        private CameraPosture newPosture;

        private float obstacleOffset;

        [Space(5)]
        public AnimationCurve XSpeed;
        public AnimationCurve YSpeed;

        [Space(5)]
        public float YLimitMax;
        public float YLimitMin;

        /// <summary>
        /// Pending look direction; Vector3.zero means none, and input then controls the camera.
        /// </summary>
        private Vector3 settedLookDirection;
        private float lookAtSettedDirectionTimer;
        /// <summary>
        /// Stop threshold in degrees, and the turn duration in seconds below it.
        /// </summary>
        private const float angleToStopLookOnSettedDirection = 5f;
        private const int lookOnSettedDirectionTime = 1;

        public string GetName()
        {
            return CameraBehaviourNames.ThirdPersonCameraName;
        }

        public CameraPosture ProceedCameraPosture(Transform target, CameraPosture currentPosture, Vector2 input)
        {
            Quaternion newRotation;
            if (settedLookDirection == Vector3.zero)
            {
                newRotation = CalculateCameraRotationByInput(currentPosture.rotation, input);
            }
            else
            {
                newRotation = CalculateCameraRotationByDirection(currentPosture.rotation);
            }
            
            var direction = newRotation * Vector3.back * Distance;

            // The pivot is the target plus Offset in the camera's yaw frame, so the offset turns
            // with the camera horizontally.
            var targetPosition = target.transform.position + GetOffset(newRotation);
            var desiredPosition = targetPosition + direction;

            postureToCheck.position = desiredPosition;
            postureToCheck.rotation = newRotation;

            dummy.SetPosture(postureToCheck);

            if (dummy.PostureIsClear(targetPosition, out obstacleOffset))
            {
                newPosture.position = postureToCheck.position;
            }
            else
            {
                newPosture.position = postureToCheck.position + newRotation * Vector3.forward * obstacleOffset;
            }
            newPosture.rotation = newRotation;

            // Same instance every frame; the manager keeps this reference as its current posture.
            return newPosture;
        }

        public void OnActivate(ICameraDummy cameraDummy, Transform target = null)
        {
            dummy = cameraDummy;

            newPosture = new CameraPosture(cameraDummy.GetPosture());
            postureToCheck = new CameraPosture(cameraDummy.GetPosture());
        }

        public void OnDeactivate()
        {
            dummy = null;

            postureToCheck = null;
            newPosture = null;
        }

        public void LookOnDirection(Vector3 newDirection)
        {
            // A direction already in progress is not replaced; the new one is dropped.
            if (settedLookDirection != Vector3.zero)
            {
                return;
            }

            settedLookDirection = newDirection;
            lookAtSettedDirectionTimer = 0;
        }

        public void SetSpeedMultipler(float value)
        {
            speedMultipler = value;
        }

        private Quaternion CalculateCameraRotationByInput(Quaternion currentRotation, Vector2 input)
        {
            // Current forward as yaw rotX and elevation rotZ, in radians.
            CameraUtils.ToSpherical(currentRotation * Vector3.forward, out var rotX, out var rotZ);

            // Sign and magnitude are split so the curves only see values of zero or more and the
            // step keeps the stick's direction, inverted.
            var xSign = Mathf.Sign(input.x);
            var ySign = Mathf.Sign(input.y);

            var xInput = input.x * xSign;
            var yInput = input.y * ySign;

            // The step is added once per call, not scaled by Time.deltaTime.
            rotX += XSpeed.Evaluate(xInput) * -xSign * SpeedMult * speedMultipler;

            rotZ += YSpeed.Evaluate(yInput) * -ySign * SpeedMult * speedMultipler;
            // Elevation becomes a downward pitch in degrees; e.g. YLimitMax 60 and rotZ -1.2 rad
            // (-68.8°) give 68.8 > 60, so rotZ is set to -60° in radians.
            var clampYRotation = -rotZ * Mathf.Rad2Deg;

            if (clampYRotation > YLimitMax)
            {
                rotZ = -YLimitMax * Mathf.Deg2Rad;
            }

            if (clampYRotation < YLimitMin)
            {
                rotZ = -YLimitMin * Mathf.Deg2Rad;
            }

            CameraUtils.ToCartesian(rotX, rotZ, out var targetDir);

            // LookRotation with the default up gives a roll-free rotation.
            return Quaternion.LookRotation(targetDir);
        }

        private Quaternion CalculateCameraRotationByDirection(Quaternion currentRotation)
        {
            var desiredRotation = Quaternion.LookRotation(settedLookDirection);
            // The blend factor grows with elapsed time over one second: the first frame has t = 0
            // and does not turn, and from one second on Slerp reaches the target.
            var currentStepAngle = lookAtSettedDirectionTimer / lookOnSettedDirectionTime;
            var lookRotation = Quaternion.Slerp(currentRotation, desiredRotation, currentStepAngle);

            // Compared against this frame's starting rotation; once within 5°, the direction is
            // cleared and input control resumes next frame.
            var diff = Quaternion.Angle(currentRotation, desiredRotation);
            if (diff < angleToStopLookOnSettedDirection)
            {
                settedLookDirection = Vector3.zero;
            }

            lookAtSettedDirectionTimer += Time.deltaTime;

            return lookRotation;
        }

        private Vector3 GetOffset(Quaternion cameraRotation)
        {
            var cameraForward = cameraRotation * Vector3.forward;
            // Flattened but not renormalized, so at 30° pitch the forward part of Offset shrinks
            // to about 0.87 of Offset.z.
            cameraForward.y = 0;
            var cameraRight = cameraRotation * Vector3.right;
            cameraRight.y = 0;

            var result = cameraRight * Offset.x + Vector3.up * Offset.y + cameraForward * Offset.z;
            return result;
        }
    }
}
