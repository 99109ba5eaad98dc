/*
 * Records each distinct Hittable whose collider enters this trigger, so a test can check that no
 * enemy crossed this sector.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Concept.Round.Swarm.Test
{
    public class SwarmManagerSectorTrigger : MonoBehaviour
    {
        public readonly List<Hittable> EnteredEnemies = new List<Hittable>();

        private void OnTriggerEnter(Collider other)
        {
            var enemy = other.GetComponent<Hittable>();
            if (enemy && !EnteredEnemies.Contains(enemy))
                EnteredEnemies.Add(enemy);
        }
    }
}
