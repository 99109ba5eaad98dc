/*
 * Breakable object that, when destroyed, damages hittables within ExplosionRadius by
 * ExplosionDamage times the shoot damage multiplier.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Brarorix.Concept.Round.Environment
{
    public class DetonateEnvironmentObject : BreakingEnvironmentObject
    {
        public float ExplosionRadius;
        public float ExplosionDamage;
    }
}
