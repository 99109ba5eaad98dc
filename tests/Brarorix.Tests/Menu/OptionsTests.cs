/*
 * Drives the Menu's options panel through UI commands and checks what the views and managers hold
 * afterwards. Values set in one session are read back after RestartInMenu, so the tests rely on
 * the managers loading saved preferences at startup.
 */
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Menu.Options;
using Brarorix.Concept.Round.Input;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine;

namespace Brarorix.Tests.Menu
{
    public class OptionsTests : MenuTest
    {
        [Test]
        public void Options_are_saved_and_shown_again_when_reopened_after_a_restart()
        {
            StartInMenu();
            Do("click DailyRewardView.Close");
            Do("click HomeView.OptionsClick");

            // The two changes are followed by a single frame, so the percent labels are read
            // before the one-second wait below hides them.
            Commands.Execute("click OptionsView.MusicSliderChange 0.3");
            Commands.Execute("click OptionsView.SoundToggleClick false");
            EngineLoop.Frame();
            // Music at 0.3 shows as 30%, and switching the sound toggle off puts the sound slider
            // at 0%.
            Assert.That(Commands.Execute("show"), Does.Contain("SoundSlider/PercentHandler/PercentText: 0%")
                .And.Contain("MusicSlider/PercentHandler/PercentText: 30%"), "shown as the sliders move, in whole percents");
            Do("wait 1");
            Assert.That(Commands.Execute("show"), Does.Not.Contain("PercentText"), "and hidden a second later");
            Do("click OptionsView.SensitivitySliderChange 0.6");
            Do("click OptionsView.AutoAttackToggleClick true");
            Do("click OptionsView.PlayerNameInputFieldEndEdit Bob");
            Do("click OptionsView.CloseButtonClick");
            // The restart is what proves persistence: the values asserted below come from what was
            // saved here, not from the view that was open.
            RestartInMenu();
            Do("click DailyRewardView.Close");
            Do("click HomeView.OptionsClick");

            OptionsView options = Open<OptionsView>();
            Assert.That(options.MusicSlider.value, Is.EqualTo(0.3f));
            Assert.That(options.SoundSlider.value, Is.EqualTo(0f));
            Assert.That(options.SoundToggle.isOn, Is.False);
            // The toggle's off state reaches the sound manager as a volume of zero, not only the
            // slider.
            Assert.That(Bean<ISoundManager>().GetSoundVolume(), Is.EqualTo(0f));
            Assert.That(options.SensitivitySlider.value, Is.EqualTo(0.6f));
            Assert.That(options.AutoAttackToggle.isOn, Is.True);
            Assert.That(options.PlayerNameField.text, Is.EqualTo("Bob"));
            Assert.That(options.LanguageText.text, Is.EqualTo("中文"));
        }

        [Test]
        public void A_sensitivity_moved_to_zero_comes_back_at_its_least_after_a_restart()
        {
            StartInMenu();
            Do("click DailyRewardView.Close");
            Do("click HomeView.OptionsClick");
            // Puts the slider at its lowest end; after the restart the input manager holds 0.05
            // rather than 0.
            Do("click OptionsView.SensitivitySliderChange 0");

            RestartInMenu();

            Assert.That(Bean<IInputManager>().GetSensivity(), Is.EqualTo(0.05f), "aiming still moves");
        }

        [Test]
        public void The_language_button_says_that_the_choice_is_not_available_and_the_language_stays()
        {
            StartInMenu();
            Do("click DailyRewardView.Close");
            Do("click HomeView.OptionsClick");
            LanguageType language = Bean<ILocalizationManager>().GetCurrentLanguageType();
            string toast = null;
            // Keeps the last logged message that begins with "Toast", so the assertion sees the
            // text the button logged.
            Application.logMessageReceived += (message, stackTrace, type) => toast = message.StartsWith("Toast") ? message : toast;

            Do("click OptionsView.ChangeLanguageButtonClick");

            Assert.That(toast, Is.EqualTo("Toast: 该功能暂时不可用！"));
            // No language view opens, and the current language still equals the one read before
            // the click.
            Assert.That(Open<LanguageView>(), Is.Null);
            Assert.That(Bean<ILocalizationManager>().GetCurrentLanguageType(), Is.EqualTo(language));
        }
    }
}
