/*
 * Component that tags an object with a HittableType and, on Awake, stores the Collider found on
 * its GameObject.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.Swarm
{
    public class Hittable : MonoBehaviour
    {
        public HittableType HittableType;

        [HideInInspector]
        public Collider HittableCollider;

        private void Awake()
        {
            HittableCollider = GetComponent<Collider>();
        }
    }
}
