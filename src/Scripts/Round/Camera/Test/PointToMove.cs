/*
 * Serializable waypoint: a Transform, a stay value, a speed to the next point and a SphereCollider
 * checkpoint.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.Camera.Test
{
    [System.Serializable]
    public struct PointToMove
    {
        public float StayOnPoint;
        public Transform Point;
        public float SpeedToNextPoint;
        public SphereCollider CheckPoint;
    }
}
