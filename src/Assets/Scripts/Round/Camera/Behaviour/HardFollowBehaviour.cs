/*
 * Camera behaviour that puts the camera exactly on the target's position and rotation each frame,
 * with no dummy, obstacle check or easing. Every other interface member does nothing.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.Camera.Behaviour
{
    public class HardFollowBehaviour : MonoBehaviour, ICameraBehaviour
    {
        public CameraPosture ProceedCameraPosture(Transform target, CameraPosture currentPosture, Vector2 input)
        {
            // A new posture is built on each call, so the returned object is never reused.
            return new CameraPosture(target.position, target.rotation);
        }

        public string GetName()
        {
            return CameraBehaviourNames.HardFollowName;
        }

        public void OnActivate(ICameraDummy cameraDummy, Transform target = null)
        {
            return;
        }

        public void OnDeactivate()
        {
            return;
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
