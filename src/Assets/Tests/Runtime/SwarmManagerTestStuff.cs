/*
 * Scene references the swarm tests read: enemy objects for the pool mock, the target, and the
 * obstacle.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.Swarm.Test
{
    public class SwarmManagerTestStuff : MonoBehaviour
    {
        public GameObject[] Enemies;
        public Transform TargetTransform;
        public Transform dynamicObstacleTransform;
    }
}
