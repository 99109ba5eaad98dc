/*
 * Options controller bean raising OptionsChengedEvent; it receives music, sound and sensitivity
 * slider values as floats, the language button and a chosen LanguageType, the player name and the
 * auto-attack toggle.
 */
using Brarorix.Concept.Common;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Localization;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Options
{
    public interface IOptionsUIController : IUIController, IEventController<OptionsChengedEvent>, IBean
    {
        void MusicValueChanged(float value);

        void SoundValueChanged(float value);

        void SensitivityValueChanged(float value);

        void ChangeLanguageButtonClicked();

        void LanguageChangeClicked(LanguageType type);

        void PlayerNameChanged(string playerName);

        void AutoAttackStateChanged(bool isAutoAttack);
    }
}
