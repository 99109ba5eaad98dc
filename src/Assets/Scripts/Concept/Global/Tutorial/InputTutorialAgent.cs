/*
 * Completes a tutorial step once every configured input has been held at a non-zero value for a
 * set time. ActivateAgent builds one tracker per tracked input type and subscribes it to the input
 * manager, and each tracker adds up time while its input is non-zero. FixedUpdate polls the
 * trackers and calls AgentProcesed once all of them have passed, which unsubscribes every tracker
 * and empties the list.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Round.Input;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.Tutorial
{
    public class InputTutorialAgent : BaseTutorialAgent
    {
        /// <summary>
        /// Holds the progress of a single input type toward its required total hold time.
        /// </summary>
        private class InputTracker
        {
            readonly InputType inputType;
            private readonly float trackTime;
            /// <summary>
            /// Once set to true it never goes back to false.
            /// </summary>
            bool isPassed = false;
            float currentHoldTime = 0;

            public InputTracker(InputType inputType, float trackTime)
            {
                this.inputType = inputType;
                this.trackTime = trackTime;
            }

            public bool IsTrackerPassed => isPassed;

            public InputType InputType => inputType;


            /// <summary>
            /// A zero value returns without resetting currentHoldTime, so the time counted is the
            /// total over all non-zero calls rather than one continuous press. For example, with
            /// trackTime 1 and a deltaTime of 0.02, it takes 50 non-zero calls.
            /// </summary>
            public void ProcessInput(float value)
            {
                if (Math.Abs(value) == 0) return;
                currentHoldTime += Time.deltaTime;
                if (currentHoldTime >= trackTime)
                {
                    isPassed = true;
                }
            }
        }

        [SerializeField] private InputType[] trackedInputs;
        [Inject] private IInputManager inputManager;
        [SerializeField] private float trackTime = 1;
        private readonly List<InputTracker> trackers = new List<InputTracker>();


        public override void ActivateAgent()
        {
            base.ActivateAgent();
            for (var i = 0; i < trackedInputs.Length; i++)
            {
                var inputType = trackedInputs[i];
                var tracker = new InputTracker(inputType, trackTime);
                // The handler is a method-group delegate of the tracker, and AgentProcesed removes
                // it by passing a delegate with the same target and method.
                inputManager.SubscribeToInputEvent(inputType, tracker.ProcessInput);
                trackers.Add(tracker);
            }
        }

        protected override void AgentProcesed()
        {
            base.AgentProcesed();
            for (var i = 0; i < trackers.Count; i++)
            {
                var tracker = trackers[i];
                inputManager.UnsubscribeFromInputEvent(tracker.InputType, tracker.ProcessInput);
            }

            trackers.Clear();
        }

        /// <summary>
        /// If trackedInputs is empty, no trackers exist, isProcessed stays true, and the step
        /// completes on the first FixedUpdate while active.
        /// </summary>
        private void FixedUpdate()
        {
            if (!IsActive) return;
            var isProcessed = true;
            for (var i = 0; i < trackers.Count; i++)
            {
                var tracker = trackers[i];
                if (!tracker.IsTrackerPassed)
                {
                    isProcessed = false;
                    break;
                }
            }

            if (isProcessed)
            {
                AgentProcesed();
            }
        }
    }
}
