/*
 * Base for components that forward input to the injected input manager. Both RaiseInput overloads
 * drop the event when standalone inputs are on and the subclass keeps the default
 * DisableInStandaloneInputs of true.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Input.AdditionalComponents
{
    public class InputCaller : MonoBehaviour, IBean
    {
        public float Sensitivity;

        [Inject]
        private IInputManager inputManager;

        protected virtual void RaiseInput(InputType type, float value, bool dependsOnGlobalSensitivity = true)
        {
            if (inputManager.GetStandaloneInputsStatus() && DisableInStandaloneInputs())
            {
                return;
            }
            
            // Example: value 0.5 with Sensitivity 4 sends 2, and Sensitivity 0 sends 0 for any
            // value.
            inputManager.RaiseInputEvent(type, value * Sensitivity, dependsOnGlobalSensitivity);
        }

        protected virtual void RaiseInput(InputType type, bool value)
        {
            if (this.inputManager.GetStandaloneInputsStatus() && DisableInStandaloneInputs())
            {
                return;
            }
            
            this.inputManager.RaiseLogicalInputEvent(type, value);
        }
        
        protected virtual bool DisableInStandaloneInputs()
        {
            return true;
        }
    }
}
