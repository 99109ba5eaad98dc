/*
 * Defines a pedestrian area: route points that pedestrians walk in a loop, a cap on how many may
 * live there, and the type names to spawn. The center is the average of the route point positions.
 * It is computed once in Awake, and the manager uses it for distance checks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Brarorix.Concept.Round.Pedestrians
{
    public class PedestriansArea : MonoBehaviour
    {
        public int PedestrianMaxCount => pedestrianMaxCount;

        public Transform[] RoutPoints => routPoints;

        public Vector3 Center => center;

        /// <summary>
        /// Live pedestrian count; the manager raises it on spawn and lowers it on release.
        /// </summary>
        [HideInInspector] public int Count;
        [SerializeField] private PedestrianName[] pedestrianNames;
        [SerializeField] private int pedestrianMaxCount = 1;
        [SerializeField] private Transform[] routPoints;

        private Vector3 center;

        public List<string> GetPedestrianNames()
        {
            return pedestrianNames.Select(pedestrianName => pedestrianName.Pedestrian).ToList();
        }

        /// <summary>
        /// Rebuilds the name list on each call and needs at least one name.
        /// </summary>
        public string GetRandomName()
        {
            var names = GetPedestrianNames();
            return names[UnityEngine.Random.Range(0, names.Count)];
        }

        private void Awake()
        {
            CalculateCenter(out center);
        }

        /// <summary>
        /// Points at (0,0,0) and (4,0,2) give a center of (2,0,1).
        /// </summary>
        private void CalculateCenter(out Vector3 cntr)
        {
            cntr = routPoints.Aggregate(Vector3.zero, (current, point) => current + point.position);
            cntr = cntr / routPoints.Length;
        }
    }
}
