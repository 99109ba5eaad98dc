/*
 * Play-mode integration test for the options controller. It creates substitutes for the input,
 * preference, sound and localization managers, loads a test scene, and takes the controller and
 * language view from that scene's context. It then calls OnOpen and each change callback in turn.
 * After each call it checks that the matching manager or view method was called with the same
 * argument. These Received checks only hold if the loaded context injects these same substitute
 * instances into the controller, which is why the mocks are created before LoadScene runs.
 */
using NUnit.Framework;
using NSubstitute;
using UnityEngine.TestTools;
using System.Collections;
using Brarorix.Injectro.Test.Integration;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Round.Input;
using static Brarorix.Concept.Global.KeysContainer;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.Localization;

namespace Brarorix.Concept.Menu.Options.Test
{
    public class OptionsUIControllerTest : BaseLoadSceneForTest
    { 
        protected override string SceneName
        {
            get
            {
                return "OptionsUIControllerTestScene";
            }
        }

        [UnityTest]
        public IEnumerator Load_Change_Save_Options()
        {
            //Given
            IInputManager inputManager = TestUtils.Mock<IInputManager>();
            IPreferenceManager preferenceManager = TestUtils.Mock<IPreferenceManager>();
            ISoundManager soundManager = TestUtils.Mock<ISoundManager>();
            ILocalizationManager localizationManager = TestUtils.Mock<ILocalizationManager>();
            // Yielding waits until the scene has finished loading, so the context is ready before
            // any beans are requested.
            yield return LoadScene();

            //When
            var controller = context.GetBean<IOptionsUIController>();
            // This view is later checked with Received, so the scene is expected to supply a
            // substitute for it.
            ILanguageView languageView = context.GetBean<ILanguageView>();
            controller.OnOpen();
            
            //Then
            soundManager.Received().GetMusicVolume();
            soundManager.Received().GetSoundVolume();
            inputManager.Received().GetSensivity();
            inputManager.Received().GetSensivity();
            localizationManager.Received().GetCurrentLanguageType();

            //When
            controller.ChangeLanguageButtonClicked();
            
            //Then
            languageView.Received().Open();

            //When
            controller.MusicValueChanged(1);
            
            //Then
            soundManager.Received().SetMusicVolume(1);

            //When
            controller.SoundValueChanged(0);
            
            //Then
            soundManager.Received().SetSoundVolume(0);

            //When
            controller.SensitivityValueChanged(2);
            
            //Then
            inputManager.Received().SetSensivity(2);

            //When
            controller.LanguageChangeClicked(LanguageType.Fr);
            //Then
            localizationManager.Received().ChangeLanguage(LanguageType.Fr);

            //When
            controller.PlayerNameChanged("TestTestovich");
            //Then
            preferenceManager.Received().SaveValue(OptionsKeys.PlayerName, "TestTestovich");
        }
    }
}
