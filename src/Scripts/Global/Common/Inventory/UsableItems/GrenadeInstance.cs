/*
 * Marks a pooled thrown grenade. DetonationTime holds the DateTime tick count at which
 * UsableGrenade detonates it, and RequireComponent ensures a Rigidbody exists for the throw force.
 */
using UnityEngine;
using Brarorix.Concept.Common.VisualEffects;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.Inventory.UsableItems
{
    [RequireComponent(typeof(Rigidbody))]
    public class GrenadeInstance : MonoBehaviour
    {
        [HideInInspector] 
        public long DetonationTime;
        
        private Rigidbody rigidbody;
        
        public Rigidbody Rigidbody => rigidbody == null ? GetComponent<Rigidbody>() : rigidbody;
    }
}
