/*
 * Records each distinct Hittable entering this trigger, which the swarm tests treat as reaching
 * the target. KillAll sends every recorded enemy a 1000-damage hit through the scene context's
 * swarm manager. Enemies stay in the list after they are hit.
 */
using System.Collections.Generic;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Swarm.Test
{
    public class SwarmManagerTestTrigger : MonoBehaviour
    {
        public readonly List<Hittable> EnteredEnemies = new List<Hittable>();

        public void KillAll()
        {
            for (int i = 0; i < EnteredEnemies.Count; i++)
            {
                var enemy = EnteredEnemies[i];
                // The context and swarm manager are looked up again for each enemy.
                var contextHolder = FindObjectOfType<SceneContext>();
                var swarmManager = contextHolder.GetBean<ISwarmManager>();
                swarmManager.TransmitHit(enemy, 1000f, Vector3.zero);
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            var enemy = other.GetComponent<Hittable>();
            if (enemy && !EnteredEnemies.Contains(enemy))
                EnteredEnemies.Add(enemy);
        }
    }
}
