/*
 * Passes Unity's animator IK callback on this object to the IIKReactable set most recently.
 * Nothing happens until one is set, and setting null stops the forwarding.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.Player
{
    public class IKReceiver : MonoBehaviour
    {
        private IIKReactable ikReactable;

        public void SetIKReactable(IIKReactable newIKReactable)
        {
            ikReactable = newIKReactable;
        }

        private void OnAnimatorIK(int layerIndex)
        {
            if (ikReactable != null)
            {
                ikReactable.OnAnimatorIK(layerIndex);
            }
        }
    }
}
