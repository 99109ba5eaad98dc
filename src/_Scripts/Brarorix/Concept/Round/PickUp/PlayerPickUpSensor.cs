/*
 * Trigger sensor that passes any entering collider on a layer in the inherited mask to the pick-up
 * manager as a collection.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.PickUp
{
    public class PlayerPickUpSensor : BasePickUpSensor
    {
        void OnTriggerEnter(Collider col)
        {
            // OR-ing in the collider's layer bit leaves the mask unchanged only when that bit is
            // already set; for example, layer 3 passes a mask of 0b1000.
            if (LayerMask.value != (LayerMask.value | (1 << col.gameObject.layer)))
            {
                return;
            }

            // GetComponent may return null, which PlayerCollectPickUp ignores.
            PickUpManager.PlayerCollectPickUp(col.GetComponent<BasePickUpObject>());
        }
    }
}
