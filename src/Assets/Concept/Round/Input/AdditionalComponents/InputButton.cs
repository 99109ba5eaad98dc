/*
 * Turns pointer presses into logical input events. A press always raises true, and a release
 * raises false only when RaiseOnUp is set. With CanHoldDown, true repeats every physics step while
 * the pointer is held. Overriding DisableInStandaloneInputs to false keeps it working with
 * standalone inputs.
 */
using UnityEngine.EventSystems;

namespace Brarorix.Concept.Round.Input.AdditionalComponents
{
    public class InputButton : InputCaller, IPointerDownHandler, IPointerUpHandler
    {
        public InputType Type;
        public bool RaiseOnUp;
        public bool CanHoldDown;

        private bool hold;

        public void OnPointerDown(PointerEventData eventData)
        {
            this.RaiseInput(Type, true);
            this.hold = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (this.RaiseOnUp)
            {
                this.RaiseInput(Type, false);
            }
            this.hold = false;
        }
        
        protected override bool DisableInStandaloneInputs()
        {
            return false;
        }

        private void FixedUpdate()
        {
            if (!this.CanHoldDown || !this.hold)
            {
                return;
            }
            
            this.RaiseInput(Type, true);
        }
    }
}
