/*
 * Singleton that owns one Input channel per InputType and scales, clamps and forwards raised
 * values to their subscribers. PostResolved loads the saved sensitivity, floored at 0.05, and
 * builds the channel array if no subscriber has built it yet. Analog events are multiplied by that
 * sensitivity when asked and then clamped to -1..1. Logical events send exactly 1 or 0.
 */
using static Brarorix.Concept.Global.KeysContainer;
using Brarorix.Concept.Global.Preference;
using Brarorix.Injectro.Core;
using System;
using UnityEngine;

namespace Brarorix.Concept.Round.Input
{
    [Singleton]
    [PostResolveDependency(typeof(IPreferenceManager))]
    public class InputManager : MonoBehaviour, IInputManager, IPostResolved
    {
        private const float DefaultSensitivityValue = 1.0f;
        private const float MinSensivityValue = 0.05f;

        [Inject]
        private IPreferenceManager preferenceManager;

        private Input[] inputs;

        private bool useStandaloneInputs;
        private float sensivityMultiplier;

        public void PostResolved()
        {
            // A stored 0 becomes 0.05, and a missing value defaults to 1.
            this.sensivityMultiplier = Mathf.Max(MinSensivityValue, this.preferenceManager.LoadValue(OptionsKeys.SensitivityKey, DefaultSensitivityValue));

            if (inputs == null || inputs.Length == 0)
            {
                FillInputsArray();
            }
        }

        public bool GetStandaloneInputsStatus()
        {
            return this.useStandaloneInputs;
        }

        public void SetStandaloneInputsStatus(bool status)
        {
            this.useStandaloneInputs = status;
        }

        public void SubscribeToInputEvent(InputType type, Action<float> action)
        {
            // Built lazily here because subscribers may run before PostResolved; unsubscribe and
            // raise expect the array to exist already.
            if (inputs == null || inputs.Length == 0)
            {
                FillInputsArray();
            }

            inputs[Convert.ToInt32(type)].Subscribe(action);
        }

        public void UnsubscribeFromInputEvent(InputType type, Action<float> action)
        {
            inputs[Convert.ToInt32(type)].Unsubscribe(action);
        }

        public void RaiseInputEvent(InputType type, float value, bool dependsOnSensitivity = true)
        {
            // With sensitivity 0.5, a value of 0.5 is sent as 0.25; a value of 3 at sensitivity 1
            // is sent as 1.
            value = Mathf.Clamp(value * (dependsOnSensitivity ? this.sensivityMultiplier : 1.0f), -1.0f, 1.0f);
            inputs[(int) type].Raise(value);
        }

        public void RaiseLogicalInputEvent(InputType type, bool value)
        {
            inputs[(int) type].Raise(value ? 1.0f : 0.0f);
        }

        public void SetSensivity(float sensivity)
        {
            this.sensivityMultiplier = Mathf.Max(MinSensivityValue, sensivity);
            // The unfloored value is saved, so saving 0 stores 0 while the multiplier in use is
            // 0.05.
            this.preferenceManager.SaveValue(OptionsKeys.SensitivityKey, sensivity);
        }

        public float GetSensivity()
        {
            return this.sensivityMultiplier;
        }

        private void FillInputsArray()
        {
            // Channels are indexed by the enum's integer value. Each InputType must therefore have
            // a value from 0 to 11 that matches its position in Enum.GetValues, and enum values
            // beyond the twelfth get no channel.
            inputs = new Input[12];
            int i = 0;
            foreach (InputType type in Enum.GetValues(typeof(InputType)))
            {
                if (i < inputs.Length)
                    inputs[i++] = new Input(type);
            }
        }
    }
}
