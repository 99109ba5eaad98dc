/*
 * Base for pickup sensors; it keeps an inspector layer mask and the pickup manager passed to Init,
 * both for subclasses.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.PickUp
{
    public class BasePickUpSensor : MonoBehaviour
    {
        [SerializeField] protected LayerMask LayerMask;

        protected IPickUpManager PickUpManager;

        public void Init(IPickUpManager pickUpManager)
        {
            PickUpManager = pickUpManager;
        }
    }
}
