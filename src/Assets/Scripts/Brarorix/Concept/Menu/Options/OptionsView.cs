/*
 * Widgets of the options popup. Setters let the controller fill the sliders, toggles, language
 * label and name field, and UI callbacks forward changes to IOptionsUIController. The music and
 * sound toggles act on their sliders, and a slider change turns its toggle on whenever the value
 * is above zero, so toggle and slider stay in step.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Options
{
	public class OptionsView : BaseView, IOptionsView
	{
		public Toggle AutoAttackToggle = default;
	    public Toggle MusicToggle = default;
		public Slider MusicSlider = default;
	    public Toggle SoundToggle = default;
	    public Slider SoundSlider = default;
		public Slider SensitivitySlider = default;
	    public Text LanguageText = default;
	    public InputField PlayerNameField = default;

		[Inject] private IOptionsUIController controller;

		/// <summary>
		/// Unlike the language and offer popups, this view hands back its controller.
		/// </summary>
		public override IUIController GetCurrrentController()
		{
			return controller;
		}

		public override ViewType GetViewType()
		{
			return ViewType.PopUp;
		}

		public void SetMusicSliderValue(float value)
		{
			MusicSlider.value = value;
		}

		public void SetSoundSliderValue(float value)
		{
			SoundSlider.value = value;
		}

		public void SetSensitivitySliderValue(float value)
		{
			SensitivitySlider.value = value;
		}

		public void SetCurrentLanguage(string languageName, Font font)
		{
			LanguageText.text = languageName;
			LanguageText.font = font;
		}

		public void SetPlayerName(string playerName)
		{
			PlayerNameField.text = playerName;
		}

		public void SetAutoAttackToggleState(bool isAutoAttack)
		{
			AutoAttackToggle.isOn = isAutoAttack;
		}

		public void CloseButtonClick()
		{
			Close();
		}

        public void MusicToggleClick(bool isOn)
        {
            ToggleStatusChanged(MusicSlider, isOn);
        }

        public void MusicSliderChange(float value)
        {
            MusicToggle.isOn = value > 0;
            controller.MusicValueChanged(value);
        }

        public void SoundToggleClick(bool isOn)
        {
            ToggleStatusChanged(SoundSlider, isOn);
        }

        public void AutoAttackToggleClick(bool isOn)
        {
            controller.AutoAttackStateChanged(isOn);
        }

        public void SoundSliderChange(float value)
        {
            SoundToggle.isOn = value > 0;
            controller.SoundValueChanged(value);
        }

		public void SensitivitySliderChange(float value)
		{
			controller.SensitivityValueChanged(value);
		}

		public void ChangeLanguageButtonClick()
		{
			controller.ChangeLanguageButtonClicked();
		}

		public void PlayerNameInputFieldEndEdit(string text)
		{
			controller.PlayerNameChanged(text);
		}

        private void ToggleStatusChanged(Slider slider, bool isOn)
        {
            // Switching on keeps a nonzero level, or jumps to maxValue from zero; switching off
            // forces zero. At 0.4, switching on leaves 0.4, and at 0 it gives maxValue.
            var value = isOn ? (slider.value != 0 ? slider.value : slider.maxValue): 0;
            slider.value = value;
        }
	}
}
