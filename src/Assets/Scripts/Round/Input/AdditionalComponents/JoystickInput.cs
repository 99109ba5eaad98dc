/*
 * Lists the axis choices a joystick input can be limited to.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.Input.AdditionalComponents
{
    public enum JoystickType
    {
        Both,
        Horizontal,
        Verticle
    }
}
