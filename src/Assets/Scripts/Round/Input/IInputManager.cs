/*
 * Declares numbered input kinds and an input manager bean: listeners subscribe an Action<float>
 * per InputType, and raise calls send them a float value, 1 by default, optionally tied to the
 * stored sensitivity.
 */
using System;

using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.Input
{
	public enum InputType
    {
	    Jump = 0,
        Horizontal = 1,
        Vertical = 2,
        Shoot = 3,
        Reload = 4,
        ChangeWeapon = 5,
        UseConsumableSlotOne = 6,
        UseConsumableSlotTwo = 7,
        Turn = 8,
        HorizontalMove = 9,
        VerticalMove = 10,
        UseAblity1 = 11,
        /// <summary>
        /// Takes the value 12, one past UseAblity1, the highest named kind.
        /// </summary>
        last 
    }

    public interface IInputManager: IBean
    {
        bool GetStandaloneInputsStatus();
        void SetStandaloneInputsStatus(bool status);

        void SubscribeToInputEvent(InputType type, Action<float> action);
        void UnsubscribeFromInputEvent(InputType type, Action<float> action);
        void RaiseInputEvent(InputType type, float value = 1, bool dependsOnSensitivity = true);
        void RaiseLogicalInputEvent(InputType type, bool value);

        void SetSensivity(float sensivity);
        float GetSensivity();
    }
}
