/*
 * Circles the camera around the follow target at a fixed radius and height angle, advancing the
 * yaw by UpRotationSpeed degrees per second. Each frame it places the shared dummy at the orbit
 * point and asks whether the view to the pivot is blocked. When it is, it pulls the candidate
 * forward by the reported offset, and it eases the returned posture toward the result with
 * CameraPosture.Lerp. OnActivate must run first, since it creates the postures the method reuses.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.Camera.Behaviour
{
    public class OrbitCameraBehaviour : MonoBehaviour, ICameraBehaviour
    {
        public float OrbitRadius = 10;
        public float UpRotationSpeed = 10;
        public float VerticalAngle = 30;
        public float PositionLerpSpeed = 1;
        public float RotationLerpSpeed = 1;
        public bool DebugMode;

        [Space(10)]
        public Vector3 TargetOffset;
        
        private ICameraDummy dummy;

        private CameraPosture lastValidPosture;
        private CameraPosture postureToCheck;

        private float obstacleOffset;
        private RaycastHit hitInfo;

        private float currentAlphaAngle;

        public CameraPosture ProceedCameraPosture(Transform target, CameraPosture currentPosture, Vector2 input)
        {
            var adjustedTargetPosition = target.position + TargetOffset;

            currentAlphaAngle += UpRotationSpeed * Time.deltaTime;

            // Euler(VerticalAngle, yaw, 0) applied to back lifts the point above and behind the
            // pivot: radius 10 and 30° give 5 up and about 8.66 out.
            var desiredPosition = adjustedTargetPosition + CameraUtils.RotatedDir(Vector3.back, VerticalAngle, currentAlphaAngle) * OrbitRadius;

            // Aims from the previous frame's checked position, since postureToCheck is only
            // updated below.
            var direction = adjustedTargetPosition - postureToCheck.position;
            Quaternion desiredRotation;
            if (direction != Vector3.zero)
            {
                desiredRotation = Quaternion.LookRotation(direction, Vector3.up);
            }
            else
            {
                // LookRotation cannot use a zero vector, so the target's rotation is used instead.
                desiredRotation = target.rotation;
            }

            postureToCheck.Set(desiredPosition, desiredRotation);

            dummy.SetPosture(postureToCheck);

            // The returned flag is true when nothing blocks the view.
            var hitSomething = dummy.PostureIsClear(adjustedTargetPosition, out obstacleOffset);

            if (hitSomething)
            {
                lastValidPosture.position = postureToCheck.position;
            }
            else
            {
                if (DebugMode)
                {
                    Debug.DrawLine(hitInfo.point, adjustedTargetPosition, Color.blue, 0.1f);
                    Debug.DrawLine(hitInfo.point, hitInfo.point + (adjustedTargetPosition - hitInfo.point).normalized * dummy.GetSize(), Color.black, 0.2f);
                }
                
                // Blocked: moves forward along the view by the offset so the camera sits in front
                // of the obstacle.
                lastValidPosture.position = desiredPosition + postureToCheck.rotation * Vector3.forward * obstacleOffset;
            }
            lastValidPosture.rotation = postureToCheck.rotation;

            // Returns the smoothed posture, so obstacle pushes also ease in rather than snap.
            return CameraPosture.Lerp(currentPosture, lastValidPosture, PositionLerpSpeed, RotationLerpSpeed);
        }

        public string GetName()
        {
            return CameraBehaviourNames.OrbitCameraName;
        }

        public void OnActivate(ICameraDummy cameraDummy, Transform target = null)
        {
            dummy = cameraDummy;

            // Separate instances, so later edits to one posture do not affect the other.
            postureToCheck = new CameraPosture(cameraDummy.GetPosture());
            lastValidPosture = new CameraPosture(cameraDummy.GetPosture());
        }

        public void OnDeactivate()
        {
            dummy = null;

            // Nulled on deactivate, so ProceedCameraPosture must not run again until OnActivate.
            postureToCheck = null;
            lastValidPosture = null;
        }

        public void LookOnDirection(Vector3 newDirection)
        {
            
        }

        public void SetSpeedMultipler(float value)
        {
            
        }
    }
}
