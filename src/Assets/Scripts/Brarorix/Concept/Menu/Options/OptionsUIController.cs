/*
 * Controller behind the options popup. On open it copies the stored volume, sensitivity,
 * auto-attack, language and player name into the view, and it writes each user change back to the
 * sound, input, localization or preference manager. A language change also refreshes the language
 * label and the selection in the language list. Auto-attack changes are broadcast as
 * OptionsChengedEvent through an event controller that exists only after PostResolved, so
 * listeners must register after injection has finished.
 */
using System;
using Brarorix.Concept.Common;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Localization;
using Brarorix.Injectro.Core;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Round.Input;
using Brarorix.Concept.Global.LoadScene;
using static Brarorix.Concept.Global.KeysContainer;
using UnityEngine;

namespace Brarorix.Concept.Menu.Options
{
	[Singleton]
	public class OptionsUIController : BaseUIController, IOptionsUIController,
	    IEventController<OptionsChengedEvent>, IPostResolved
	{
		[Inject] private IOptionsView optionsView;
		[Inject] private ILanguageView languageView;
		[Inject] private ISoundManager soundManager;
		[Inject] private ILocalizationManager localizationManager;
		[Inject] private IPreferenceManager preferenceManager;
		[Inject] private IInputManager inputManager;
		[Inject] private ILoadSceneManager loadSceneManager;

		/// <summary>
		/// Created in PostResolved because it needs the injected loadSceneManager; calling
		/// AddListener or RaiseEvent before then hits a null reference.
		/// </summary>
		private EventController<OptionsChengedEvent> eventController;

		public void PostResolved()
		{
			eventController = new EventController<OptionsChengedEvent>(loadSceneManager, true);
		}

		public override void OnOpen()
		{
			base.OnOpen();
			InitOptionsView();
		}

		public void MusicValueChanged(float value)
		{
			soundManager.SetMusicVolume(value);
		}

		public void SoundValueChanged(float value)
		{
			soundManager.SetSoundVolume(value);
		}

		public void SensitivityValueChanged(float value)
		{
			inputManager.SetSensivity(value);
		}

		public void ChangeLanguageButtonClicked()
		{
			Debug.Log("====> OptionsUIController.ChangeLanguageButtonClicked");
			// Calls a static Java method on the Android player activity with a fixed message;
			// AndroidJavaClass is Unity's Android bridge, so this path relies on running on
			// Android.
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayerActivity");
			jc.CallStatic("ZjzToast", new object[] { "该功能暂时不可用！" });
		}

		public void LanguageChangeClicked(LanguageType type)
		{
			// The language is switched before ChangeLanguageOnOptionsView runs, because that
			// method reads the current language back from the manager.
			localizationManager.ChangeLanguage(type);
			preferenceManager.SaveValue(OptionsKeys.LanguageCustomChanged, true);
			ChangeLanguageOnOptionsView();
			languageView.SetSelectedLanguage(type);
		}

		public void AutoAttackStateChanged(bool isAutoAttack)
		{
			// A separate flag records that auto-attack was changed, saved with the value itself
			// before listeners hear of the change.
			preferenceManager.SaveValue(OptionsKeys.IsAutoAttackChanged, true);
			preferenceManager.SaveValue(OptionsKeys.IsAutoAttackKey, isAutoAttack);
			
			eventController.RaiseEvent(new OptionsChengedEvent { IsAutoAttack = isAutoAttack });
		}

		public void PlayerNameChanged(string playerName)
		{
			preferenceManager.SaveValue(OptionsKeys.PlayerName, playerName);
		}



		private void InitOptionsView()
		{
			var musicValue = soundManager.GetMusicVolume();
			optionsView.SetMusicSliderValue(musicValue);

			var soundValue = soundManager.GetSoundVolume();
			optionsView.SetSoundSliderValue(soundValue);

			var sensitivityValue = inputManager.GetSensivity();
			optionsView.SetSensitivitySliderValue(sensitivityValue);

			var value = preferenceManager.LoadValue(OptionsKeys.IsAutoAttackKey, false);
			optionsView.SetAutoAttackToggleState(value);

			ChangeLanguageOnOptionsView();

			// RandomizeName runs on every open, whether or not a name is stored, and the generated
			// default is not saved here.
			var playerName = preferenceManager.LoadValue(OptionsKeys.PlayerName, PlayerNameGenerator.RandomizeName());
			optionsView.SetPlayerName(playerName);
		}

		private void InitLanguageView()
		{
			foreach (LanguageType languageType in Enum.GetValues(typeof(LanguageType)))
			{
				// None is skipped, so it never gets a row.
				if(languageType == LanguageType.None)
				{
					continue;
				}
				var languageName = localizationManager.GetLanguageName(languageType);
				var languageFont = localizationManager.GetFontForLanguage(languageType);;
				languageView.DrawLanguageItem(languageType, languageName, languageFont);
			}
			// The selection is applied after all rows exist, because SetSelectedLanguage looks the
			// row up by type.
			languageView.SetSelectedLanguage(localizationManager.GetCurrentLanguageType());
		}

		private void ChangeLanguageOnOptionsView()
		{
			var currentLanguageType = localizationManager.GetCurrentLanguageType();
			var name = localizationManager.GetLanguageName(currentLanguageType);
			var font = localizationManager.GetFontForCurrentLanguage();
			optionsView.SetCurrentLanguage(name, font);
		}

		#region IEventController

		public void AddListener(OptionsChengedEvent baseEvent, Action<OptionsChengedEvent> action,
		    EventContextType eventContextType = EventContextType.Scene)
		{
			eventController.AddListener(baseEvent, action, eventContextType);
		}

		public void RemoveListener(OptionsChengedEvent baseEvent, Action<OptionsChengedEvent> action,
		    EventContextType eventContextType = EventContextType.Scene)
		{
			eventController.RemoveListener(baseEvent, action, eventContextType);
		}

		#endregion
		
	}
}
