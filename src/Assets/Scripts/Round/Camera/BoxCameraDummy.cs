/*
 * Models the camera's near-plane volume as a kinematic trigger box and tests whether the view from
 * a pivot point to that box is blocked. A camera behaviour first calls SetPosture and then
 * PostureIsClear with the point the camera looks at. The dummy casts rays backward along the view
 * axis toward the box centre. When that ray hits or the trigger reports an overlap, it also casts
 * toward the four box corners, and it reports the largest distance the box must move forward to
 * get in front of the blocking geometry. The manager sizes the box from the camera frustum through
 * ChangeSize and ChangeNearPlaneOffset before any check.
 */
using System.Collections.Generic;
using Brarorix.Concept.Global;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Camera
{
    [Singleton]
    [RequireComponent(typeof(Rigidbody))]
    [RequireComponent(typeof(BoxCollider))]
    public class BoxCameraDummy : MonoBehaviour, ICameraDummy, IBean
    {
        public bool DebugMode;
        /// <summary>
        /// Used only by the raycasts; trigger overlaps are not filtered by this mask.
        /// </summary>
        public LayerMask LayerMask;

        [Space(10)]
        public float DummyLength = 0.1f;

        /// <summary>
        /// Scales both cross-section extents in ChangeSize, e.g. 1.2 makes the box 20% wider and
        /// taller than the frustum slice.
        /// </summary>
        public float SizeMultiplier = 1f;

        private BoxCollider mainCollider;
        private Rigidbody mainRigidbody;
        /// <summary>
        /// Last collider reported by a trigger callback, or null after an exit; any non-null value
        /// forces the four corner rays in PostureIsClear.
        /// </summary>
        private Collider otherCollider;

        private RaycastHit viewHitInfo;
        /// <summary>
        /// Ray length for the current check; PostureIsClear sets it before any GetObstacleOffset
        /// call, which reads it.
        /// </summary>
        private float checkLength;

        private float viewObstacleOffset;
        /// <summary>
        /// Offsets gathered during one PostureIsClear call; cleared at its start so values never
        /// carry over between checks.
        /// </summary>
        private List<float> obstaclesOffsets = new List<float>();

        /// <summary>
        /// Returns true when no ray found an obstacle, with maxOffset holding the largest hit
        /// distance (Mathf.Epsilon when clear). Example: if only one corner ray hits 0.3 from its
        /// corner, maxOffset is 0.3 and the caller pushes the camera 0.3 forward.
        /// </summary>
        public bool PostureIsClear(Vector3 targetPosition, out float maxOffset)
        {
            viewObstacleOffset = Mathf.Epsilon;
            obstaclesOffsets.Clear();
            maxOffset = Mathf.Epsilon;
            
            // Point on the view axis at the box centre's depth, i.e. the near-plane offset set by
            // ChangeNearPlaneOffset.
            var cornerPosition = transform.position + transform.forward * mainCollider.center.z;

            // Distance to the target, so each ray starts about as far ahead as the target and ends
            // at its own box point.
            checkLength = (targetPosition - cornerPosition).magnitude;

            viewObstacleOffset = GetObstacleOffset(cornerPosition);
            // Mathf.Epsilon stands for zero here: no hit, or a hit at zero distance, adds nothing.
            if (viewObstacleOffset > Mathf.Epsilon)
            {
                obstaclesOffsets.Add(viewObstacleOffset);
            }
            VisualDebug.DrawCross(targetPosition, 0.05f, Color.white);
            VisualDebug.DrawCross(cornerPosition, 0.05f, Color.magenta);


            // Corner rays run only when the centre ray hit or the trigger reports an overlap, so
            // an unobstructed view costs a single raycast.
            if (otherCollider != null || obstaclesOffsets.Count > 0)
            {
                // The four points below are the corners of the box cross-section at the centre
                // depth, offset by ±half.x along right and ±half.y along up.
                var half = mainCollider.size / 2;

                var cornerLT = cornerPosition - transform.right * half.x - transform.up * half.y;
                var cornerLB = cornerLT + transform.up * half.y * 2;

                var cornerRT = cornerPosition + transform.right * half.x + transform.up * half.y;
                var cornerRB = cornerRT - transform.up * half.y * 2;

                VisualDebug.DrawCross(cornerLT, 0.05f, Color.magenta);
                VisualDebug.DrawCross(cornerLB, 0.05f, Color.magenta);
                VisualDebug.DrawCross(cornerRT, 0.05f, Color.magenta);
                VisualDebug.DrawCross(cornerRB, 0.05f, Color.magenta);
                obstaclesOffsets.Add(GetObstacleOffset(cornerLT));
                obstaclesOffsets.Add(GetObstacleOffset(cornerLB));
                obstaclesOffsets.Add(GetObstacleOffset(cornerRT));
                obstaclesOffsets.Add(GetObstacleOffset(cornerRB));
            }

            maxOffset = GetMaxCornerOffset();

            return maxOffset <= Mathf.Epsilon;
        }

        /// <summary>
        /// Moves through the kinematic Rigidbody, so the trigger box is placed by the physics
        /// engine rather than by writing the transform directly.
        /// </summary>
        public void SetPosture(CameraPosture posture)
        {
            if (mainRigidbody == null)
            {
                // Fetched on demand so this works even if called before Awake.
                mainRigidbody = GetComponent<Rigidbody>();
            }
            mainRigidbody.MovePosition(posture.position);
            mainRigidbody.MoveRotation(posture.rotation);
        }

        public CameraPosture GetPosture()
        {
            return new CameraPosture(transform.position, transform.rotation);
        }

        public void ChangeSize(float halfWidth, float halfHeight)
        {
            if (mainCollider == null)
            {
                mainCollider = GetComponent<BoxCollider>();
            }

            // BoxCollider size takes full extents, so the half sizes are doubled: halfWidth 0.05
            // with SizeMultiplier 1 gives a width of 0.1.
            mainCollider.size = new Vector3(halfWidth * 2 * SizeMultiplier, halfHeight * 2 * SizeMultiplier, DummyLength);
        }

        public float GetSize()
        {
            // Near-plane offset plus box depth; needs mainCollider to have been fetched by Awake
            // or a setter.
            return mainCollider.center.z + DummyLength;
        }

        public void ChangeNearPlaneOffset(float offset)
        {
            if (mainCollider == null)
            {
                mainCollider = GetComponent<BoxCollider>();
            }

            // Shifts the box along local forward only, so it sits at the camera's near plane while
            // the transform stays at the camera origin.
            mainCollider.center = new Vector3(0, 0, offset);
        }

        private void Awake()
        {
            mainRigidbody = GetComponent<Rigidbody>();
            if (mainCollider == null)
            {
                mainCollider = GetComponent<BoxCollider>();
            }
            // Kinematic and trigger, so the box moves only through SetPosture, is never pushed by
            // collisions and only reports overlaps.
            mainRigidbody.isKinematic = true;
            mainCollider.isTrigger = true;
        }

        private void OnTriggerEnter(Collider other)
        {
            otherCollider = other;
            if (DebugMode)
            {
                Debug.LogFormat("Recieved collision with {0}", other.name);
            }
        }

        private void OnTriggerStay(Collider other)
        {
            // Reasserted every physics step while overlapping, so the field is set again even
            // after another collider's exit cleared it.
            otherCollider = other;
            if (DebugMode)
            {
                Debug.LogFormat("Recieved collision with {0}", other.name);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            // Cleared on any exit, regardless of which collider left.
            otherCollider = null;
            if (DebugMode)
            {
                Debug.LogFormat("Recieved collision with {0}", other.name);
            }
        }

        private float GetMaxCornerOffset()
        {
            // Starts at Epsilon, so an empty list yields Epsilon and reads as clear.
            var maxOffset = Mathf.Epsilon;
            for (var i = 0; i < obstaclesOffsets.Count; i++)
            {
                var cornerOffset = obstaclesOffsets[i];
                if (cornerOffset > maxOffset)
                {
                    maxOffset = cornerOffset;
                }
            }

            return maxOffset;
        }

        /// <summary>
        /// Casts from a point checkLength ahead of the given point back toward it. The first hit is
        /// the obstacle nearest the target side, and the result is its distance from the given
        /// point, or Epsilon when nothing on LayerMask is hit.
        /// </summary>
        private float GetObstacleOffset(Vector3 cornerPosition)
        {
            var calcOffset = Mathf.Epsilon;
            
            var hitSomething = Physics.Raycast(cornerPosition + transform.forward * checkLength, -transform.forward, out var hitInfo, checkLength, LayerMask);
            VisualDebug.DrawRay(cornerPosition + transform.forward * checkLength, -transform.forward * checkLength, Color.magenta);
            if (hitSomething)
            {
                VisualDebug.DrawCross(hitInfo.point, 0.075f, Color.red);
                calcOffset = (cornerPosition - hitInfo.point).magnitude;
            }

            return calcOffset;
        }
    }
}
