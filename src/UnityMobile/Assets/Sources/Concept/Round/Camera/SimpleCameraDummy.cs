/*
 * Stands in for the camera as a kinematic rigidbody carrying a trigger sphere, so physics reports
 * what the camera volume overlaps. SetPosture moves it through the rigidbody, the trigger
 * callbacks keep a collider in otherCollider, and PostureIsClear reports whether that field is
 * empty. ChangeSize and ChangeNearPlaneOffset resize and shift the sphere, and GetSize reads back
 * its reach along local z.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.Camera
{
    [RequireComponent(typeof(Rigidbody))]
    [RequireComponent(typeof(SphereCollider))]
    public class SimpleCameraDummy : MonoBehaviour, ICameraDummy
    {
        public bool DebugMode;
        /// <summary>
        /// Factor applied to the diagonal of the given width and height to get the sphere radius.
        /// </summary>
        public float SizeMultiplier = 1.3f;

        public LayerMask LayerMask;
        
        private SphereCollider mainCollider;
        private Rigidbody mainRigidbody;
        private Collider otherCollider;
        private RaycastHit hitInfo;

        public bool PostureIsClear(Vector3 targetPosition, out float offset)
        {
            // targetPosition is not examined: the answer reflects only current trigger contacts,
            // and offset is always 0.
            offset = 0f;
            return otherCollider == null;
        }
        
        public void SetPosture(CameraPosture posture)
        {
            if (mainRigidbody == null)
                mainRigidbody = GetComponent<Rigidbody>();

            // MovePosition and MoveRotation on a kinematic body move it through physics, so
            // trigger events fire along the way.
            mainRigidbody.MovePosition(posture.position);
            mainRigidbody.MoveRotation(posture.rotation);
        }

        public CameraPosture GetPosture()
        {
            return new CameraPosture(transform.position, transform.rotation);
        }

        public void ChangeSize(float width, float height)
        {
            if (mainCollider == null)
                mainCollider = GetComponent<SphereCollider>();

            // Example: width 0.3 and height 0.4 give diag 0.5, and with the default 1.3 the radius
            // is 0.65.
            var diag = Mathf.Sqrt(width * width + height * height);

            mainCollider.radius = diag * SizeMultiplier;
        }

        public float GetSize()
        {
            // Radius plus the forward shift from ChangeNearPlaneOffset. This method does not fetch
            // mainCollider itself, so Awake or a resize call must have run first.
            return mainCollider.radius + mainCollider.center.z;
        }

        public void ChangeNearPlaneOffset(float offset)
        {
            if (mainCollider == null)
                mainCollider = GetComponent<SphereCollider>();

            mainCollider.center = new Vector3(0f, 0f, offset);
        }

        private void Awake()
        {
            mainRigidbody = GetComponent<Rigidbody>();
            
            if (mainCollider == null)
                mainCollider = GetComponent<SphereCollider>();

            // Unity sends trigger messages only when one side has a rigidbody; kinematic keeps
            // this body from being pushed, and trigger keeps it from blocking.
            mainRigidbody.isKinematic = true;
            mainCollider.isTrigger = true;
        }

        private void OnTriggerEnter(Collider other)
        {
            // Only one collider is kept; with several overlaps the field holds whichever reported
            // last.
            otherCollider = other;
            
            if (DebugMode)
                Debug.LogFormat("Recieved collision with {0}", other.name);
        }
        private void OnTriggerStay(Collider other)
        {
            otherCollider = other;
            
            if (DebugMode)
                Debug.LogFormat("Recieved collision with {0}", other.name);
        }

        private void OnTriggerExit(Collider other)
        {
            // Cleared on any exit, even if others still overlap; OnTriggerStay sets it again on
            // the next physics step for any collider still inside.
            otherCollider = null;

            if (DebugMode)
                Debug.LogFormat("Recieved collision with {0}", other.name);
        }
    }
}
