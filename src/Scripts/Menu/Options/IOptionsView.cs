/*
 * Options view setters matching the controller's inputs: the three slider values, the current
 * language name with its Font, the player name and the auto-attack toggle.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.Options
{
    public interface IOptionsView : IView, IBean
    {
        void SetMusicSliderValue(float value);

        void SetSoundSliderValue(float value);

        void SetSensitivitySliderValue(float value);

        void SetCurrentLanguage(string languageName, Font font);

        void SetPlayerName(string playerName);

        void SetAutoAttackToggleState(bool isAutoAttack);
    }
}
