/*
 * Component that forwards a standalone-inputs on/off flag to the injected input manager. It also
 * declares a table of last values per InputType and a static table marking Horizontal and Vertical
 * true and HorizontalMove and VerticalMove false for global sensitivity. A static list holds
 * Shoot.
 */
using Brarorix.Injectro.Core;
using System;
using UnityEngine;

namespace Brarorix.Concept.Round.Input
{
    public class StandaloneInputsManager : MonoBehaviour, IPostResolved
    {
        private const string Key = "UseStandaloneInputs";

        private static StandaloneInputsManager instance;

        //not a constant to avoid precompile optimization
        public float Sensivity;

        [Inject]
        private IInputManager inputManager;

        private readonly System.Collections.Generic.Dictionary<InputType, float> lastValues =
            new System.Collections.Generic.Dictionary<InputType, float>();

        private static readonly System.Collections.Generic.Dictionary<InputType, bool> AxisInputsByDependsOnGlobalSensitivity =
            new System.Collections.Generic.Dictionary<InputType, bool>()
            {
                {InputType.Horizontal, true},
                {InputType.Vertical, true},
                {InputType.HorizontalMove, false},
                {InputType.VerticalMove, false},
            };

        private static readonly System.Collections.Generic.List<InputType> AlwaysUpdateNonAxisInputs =
            new System.Collections.Generic.List<InputType>()
            {
                InputType.Shoot
            };

        public void PostResolved()
        {
        }

        public void ChangeUseStandaloneInputsStatus(bool status)
        {
            // InputManager only stores this flag and returns it from GetStandaloneInputsStatus.
            inputManager.SetStandaloneInputsStatus(status);
        }

        private void FillDictionary()
        {
            foreach (InputType inputType in Enum.GetValues(typeof(InputType)))
            {
                // Dictionary.Add throws on an existing key, so this can run only once per
                // instance.
                lastValues.Add(inputType, 0f);
            }
        }
    }
}
