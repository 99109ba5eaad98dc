/*
 * Drives a target along the active CamPathContainer route for the camera tests and records which
 * checkpoint and blocker objects its own trigger touches. Update moves Target between consecutive
 * waypoints at each segment's speed, pauses StayOnPoint at each arrival and loops back to the
 * first point. OnTriggerEnter fills the two lists that CameraManagerTest asserts on. currentPath
 * must be set before MoveTarget is turned on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Concept.Round.Camera.Test
{
    [RequireComponent(typeof(Rigidbody))]
    [RequireComponent(typeof(BoxCollider))]
    public class CameraTestHelper : MonoBehaviour
    {
        public Transform Target;
        public CamPathContainer[] Paths;
        [Space(10)]
        public bool MoveTarget;
        /// <summary>
        /// Each transform appears once and the lists only grow, so a count is of distinct objects.
        /// </summary>
        public List<Transform> PassedCheckpoints = new List<Transform>();
        public List<Transform> TriggeredBlockers = new List<Transform>();

        public CamPathContainer currentPath;

        /// <summary>
        /// Start of the segment being travelled; nextIndex is its end. Both start at 0, which makes
        /// the first Update a bootstrap frame.
        /// </summary>
        private int currentWayPointIndex;
        private int nextIndex;
        /// <summary>
        /// Pause left over from the last arrival; movement is frozen while it is positive.
        /// </summary>
        private float timer;
        /// <summary>
        /// True only on an arrival frame, so arrivals cannot fire on two consecutive frames.
        /// </summary>
        private bool pass;
        /// <summary>
        /// Fraction of the current segment; it is not clamped here, but Vector3.Lerp and
        /// Quaternion.Lerp clamp it to 1.
        /// </summary>
        private float pathPart;

        private void OnTriggerEnter(Collider other)
        {
            if (other.GetComponent<CheckPointPseudoTag>() != null &&
                PassedCheckpoints.Contains(other.transform) == false)
                PassedCheckpoints.Add(other.transform);
            if (other.GetComponent<BlockerPseudoTag>() != null &&
                TriggeredBlockers.Contains(other.transform) == false)
                TriggeredBlockers.Add(other.transform);
        }

        private void Update()
        {
            if (MoveTarget == false)
                return;

            if (timer <= 0)
            {
                // Example: speed 0.5 crosses a segment in 2 s whatever its length, because
                // pathPart is a fraction.
                pathPart += currentPath.WayPoints[currentWayPointIndex].SpeedToNextPoint * Time.deltaTime;

                Target.position = Vector3.Lerp(currentPath.WayPoints[currentWayPointIndex].Point.position,
                    currentPath.WayPoints[nextIndex].Point.position, pathPart);
                Target.rotation = Quaternion.Lerp(currentPath.WayPoints[currentWayPointIndex].Point.rotation,
                    currentPath.WayPoints[nextIndex].Point.rotation, pathPart);
            }

            // An arrival is within 0.1 units of the segment end.
            var distance = (currentPath.WayPoints[nextIndex].Point.position - Target.position).magnitude;
            if (distance <= 0.1f && pass == false)
            {
                pass = true;
                // The stay time comes from the point the segment left, read before the index
                // advances.
                timer = currentPath.WayPoints[currentWayPointIndex].StayOnPoint;

                // First frame: both indices are 0 and the target already sits at point 0, so the
                // index stays 0 and only nextIndex moves to 1.
                if (currentWayPointIndex != 0 || nextIndex != 0)
                    currentWayPointIndex++;

                if (currentWayPointIndex == currentPath.WayPoints.Length)
                    currentWayPointIndex = 0;

                // The last point wraps to 0, so the route loops.
                nextIndex = currentWayPointIndex == currentPath.WayPoints.Length - 1
                    ? 0
                    : currentWayPointIndex + 1;

                pathPart = 0;
            }
            else
            {
                pass = false;
            }

            // Counts down every frame, even while moving, so it stays at or below zero until the
            // next arrival.
            timer -= Time.deltaTime;
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = new Color(0.8f, 0.55f, 1, 0.47f);
            Gizmos.DrawSphere(transform.position, 1f);

            if (currentPath == null)
                return;

            foreach (var point in currentPath.WayPoints)
            {
                Gizmos.color = new Color(1, 0.99f, 0.25f, 0.47f);
                Gizmos.DrawSphere(point.Point.position, 1f);
                Gizmos.color = new Color(0f, 1f, 0f, 0.47f);
                // Green sphere at the checkpoint collider's center and radius.
                Gizmos.DrawSphere(point.CheckPoint.transform.position + point.CheckPoint.center, point.CheckPoint.radius);
            }
        }
    }
}
