/*
 * Play-mode tests that load a test scene, take the IInputManager from the dependency context and
 * check its observable behaviour. Unsubscribed actions must not be called, and raised values are
 * clamped to -1..1. Sensitivity scales analog values and is saved through the preference manager.
 * Logical events ignore sensitivity, while the stored sensitivity is floored at 0.05. Each test
 * sets sensitivity itself because the manager starts with whatever value PostResolved loaded from
 * preferences.
 */
using NSubstitute;
using NUnit.Framework;
using Brarorix.Concept.Common.TestHelpers;
using static Brarorix.Concept.Global.KeysContainer;
using Brarorix.Concept.Global.Preference;
using Brarorix.Injectro.Test.Integration;
using System.Collections;
using UnityEngine.TestTools;
using Is = NUnit.Framework.Is;

namespace Brarorix.Concept.Round.Input.Test
{
    public class InputManagerTest : BaseLoadSceneForTest
    {
        protected override string SceneName => "InputManagerTestScene";

        [UnityTest]
        public IEnumerator Invoke_InputManager_Unsubscribe()
        {
            yield return LoadScene();

            var inputManager = this.context.GetBean<IInputManager>();
            // Fixes the multiplier at 1 so the raise below is only clamped.
            inputManager.SetSensivity(1f);
            bool isCalled = false;
            System.Action<float> action = (f) => { isCalled = true; };
            inputManager.SubscribeToInputEvent(InputType.Horizontal, action);
            inputManager.UnsubscribeFromInputEvent(InputType.Horizontal, action);
            // If the action were still subscribed it would receive 3 clamped to 1; isCalled
            // staying false shows the removal took effect.
            inputManager.RaiseInputEvent(InputType.Horizontal, 3f);
            Assert.That(isCalled, Is.EqualTo(false));
            yield return null;
        }

        [UnityTest]
        public IEnumerator Invoke_InputManager_Raise()
        {
            yield return LoadScene();

            var inputManager = this.context.GetBean<IInputManager>();
            inputManager.SetSensivity(1f);
            float horizontal = 0;
            System.Action<float> action = (f) => { horizontal = f; };
            inputManager.SubscribeToInputEvent(InputType.Horizontal, action);
            // 3 times sensitivity 1 is clamped to 1, and -3 below is clamped to -1.
            inputManager.RaiseInputEvent(InputType.Horizontal, 3f);
            Assert.That(horizontal, Is.EqualTo(1));
            inputManager.RaiseInputEvent(InputType.Horizontal, -3f);
            Assert.That(horizontal, Is.EqualTo(-1));
            yield return null;
        }

        [UnityTest]
        public IEnumerator Change_Sensivity_Events()
        {
            // The mock is made before the scene loads; the Received checks below expect the
            // manager's SaveValue calls to reach it.
            var preferenceManager = TestUtils.Mock<IPreferenceManager>();
            yield return LoadScene();

            var inputManager = this.context.GetBean<IInputManager>();
            float horizontal = 0;
            System.Action<float> inputChangeAction = (f) => { horizontal = f; };
            inputManager.SetSensivity(1f);
            preferenceManager.Received().SaveValue(OptionsKeys.SensitivityKey, 1f);
            inputManager.SubscribeToInputEvent(InputType.Horizontal, inputChangeAction);
            inputManager.RaiseInputEvent(InputType.Horizontal, 1f, true);
            Assert.That(horizontal, Is.EqualTo(1f));
            inputManager.SetSensivity(0.5f);
            preferenceManager.Received().SaveValue(OptionsKeys.SensitivityKey, 0.5f);
            inputManager.RaiseInputEvent(InputType.Horizontal, 0.5f, true);
            // Sensitivity 0.5 times input 0.5 gives 0.25.
            Assert.That(horizontal, Is.EqualTo(0.25f));
            yield return null;
        }

        [UnityTest]
        public IEnumerator Logical_Events_Check_Min_Sensivity()
        {
            var preferenceManager = TestUtils.Mock<IPreferenceManager>();
            yield return LoadScene();

            var inputManager = this.context.GetBean<IInputManager>();
            float jump = 0;
            System.Action<float> inputChangeAction = (f) => { jump = f; };
            inputManager.SetSensivity(1f);
            preferenceManager.Received().SaveValue(OptionsKeys.SensitivityKey, 1f);
            inputManager.SubscribeToInputEvent(InputType.Jump, inputChangeAction);
            inputManager.RaiseLogicalInputEvent(InputType.Jump, true);
            Assert.That(jump, Is.EqualTo(1f));
            inputManager.RaiseLogicalInputEvent(InputType.Jump, false);
            Assert.That(jump, Is.EqualTo(0f));
            // Sensitivity 0 is saved as given, but the multiplier is floored to 0.05, as the last
            // assertion checks; the logical raise still sends exactly 1.
            inputManager.SetSensivity(0f);
            inputManager.RaiseLogicalInputEvent(InputType.Jump, true);
            Assert.That(jump, Is.EqualTo(1f));
            Assert.That(inputManager.GetSensivity(), Is.EqualTo(0.05f));
            yield return null;
        }
    }
}
