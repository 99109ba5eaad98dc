/*
 * Camera behaviour with no easing. It sits Distance behind a pivot near the target, along the
 * direction last given to LookOnDirection, and faces that direction. The pivot offset is built on
 * the camera's flattened axes; the dummy checks the spot, and a blocked spot is moved forward by
 * the obstacle offset. Input and the current posture are ignored.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.Camera.Behaviour
{
    public class HardControllThirdPersonCameraBehaviour : MonoBehaviour, ICameraBehaviour
    {
        public Vector3 Offset;
        public float Distance;
        
        private ICameraDummy dummy;
        private CameraPosture postureToCheck;
        private CameraPosture newPosture;

        private float obstacleOffset;

        private Vector3 direction;

        public CameraPosture ProceedCameraPosture(Transform target, CameraPosture currentPosture, Vector2 input)
        {
            // The whole camera pose comes from direction, which only LookOnDirection sets.
            var lookHorizontalDir = Quaternion.LookRotation(direction);
            var direcionOffset = lookHorizontalDir * Vector3.back * Distance;
            
            var posOffset = target.transform.position + GetOffset(lookHorizontalDir);
            var position = posOffset + direcionOffset;

            postureToCheck.position = position;
            postureToCheck.rotation = lookHorizontalDir;

            dummy.SetPosture(postureToCheck);

            if (dummy.PostureIsClear(posOffset, out obstacleOffset))
                newPosture.position = postureToCheck.position;
            else
                newPosture.position = postureToCheck.position + lookHorizontalDir * Vector3.forward * obstacleOffset;
            
            newPosture.rotation = lookHorizontalDir;
            
            // The same instance is returned every frame and overwritten on the next call.
            return newPosture;
            
        }
        
        public string GetName()
        {
            return CameraBehaviourNames.HardControllThirdPersonCameraBehaviourName;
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
            direction = newDirection;
        }

        public void SetSpeedMultipler(float value)
        {
            return;
        }
        
        private Vector3 GetOffset(Quaternion cameraRotation)
        {
            var cameraForward = cameraRotation * Vector3.forward;
            // Zeroing y keeps Offset.x and Offset.z horizontal, but the vectors are not
            // renormalised. With a view pitched 60 degrees, the forward vector has length 0.5, so
            // Offset.z counts for half.
            cameraForward.y = 0;
            var cameraRight = cameraRotation * Vector3.right;
            cameraRight.y = 0;
            return cameraRight * Offset.x + Vector3.up * Offset.y + cameraForward * Offset.z;
        }
    }
}
