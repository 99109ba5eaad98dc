/*
 * Groups one test route's waypoints with optional blocker objects and keeps their objects hidden
 * until a test selects the route.
 */
using System;
using UnityEngine;

namespace Brarorix.Concept.Round.Camera.Test
{
    [Serializable]
    public class CamPathContainer : MonoBehaviour
    {
        public PointToMove[] WayPoints;
        public GameObject[] Blockers;

        public void Awake()
        {
            // Hides each checkpoint so that routes a test does not choose cannot be scored
            // against; WayPoints must be set, while Blockers may be null.
            foreach (var waypoint in WayPoints)
            {
                waypoint.CheckPoint.gameObject.SetActive(false);
            }

            if (Blockers == null)
                return;
            foreach (var blocker in Blockers)
            {
                blocker.SetActive(false);
            }
        }

        public void Activate()
        {
            // Shows the route's checkpoints and blockers; CameraManagerTest calls this after it
            // picks a path.
            foreach (var waypoint in WayPoints)
            {
                waypoint.CheckPoint.gameObject.SetActive(true);
            }

            if (Blockers == null)
                return;
            foreach (var blocker in Blockers)
            {
                blocker.SetActive(true);
            }
        }
    }
}
