/*
 * Single input channel for one InputType: subscribers are combined into one float delegate that
 * Raise invokes with the value. Raising with no subscribers does nothing, and an action subscribed
 * twice runs twice.
 */
using System;
using UnityEngine;

namespace Brarorix.Concept.Round.Input
{
    public class Input
    {
        public InputType Type;
        private Action<float> actions;

        public Input(InputType type)
        {
            this.Type = type;
        }

        public void Raise(float value)
        {
            this.actions?.Invoke(value);
        }

        public void Subscribe(Action<float> action)
        {
            this.actions += action;
        }

        public void Unsubscribe(Action<float> action)
        {
            if (action != null && this.actions != null)
            {
                // Removing an action that was never added leaves the delegate unchanged.
                this.actions -= action;
            }
        }
    }
}
