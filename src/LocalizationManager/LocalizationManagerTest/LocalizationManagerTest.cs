/*
 * Play-mode tests for the localization manager. Each test stubs IPreferenceManager so the saved
 * language reads as En, then loads a dedicated test scene. They cover key lookup with '~'
 * splitting, switching to Ru, the change event firing with translations already replaced, and a
 * LocalizedText in the scene updating after a switch. The expected strings depend on the test
 * scene's localization resources. Teardown destroys every root object, so the next test's scene
 * starts without leftovers.
 */
using System.Collections;
using System.Collections.Generic;

using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

using Brarorix.Injectro.Core;
using Brarorix.Concept.Common;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.Preference;
using Brarorix.Injectro.Test.Integration;

using Object = UnityEngine.Object;
using Brarorix.Concept.Global.Localization;

namespace Brarorix.Concept.Global.Localization.Test
{
    /// <summary>
    /// SceneName tells the base class which scene LoadScene opens and which context the tests read
    /// the manager from.
    /// </summary>
    public class LocalizationManagerTest : BaseLoadSceneForTest
    {

        protected override string SceneName
        {
            get { return "LocalizationManagerTest"; }
        }

        [UnityTest]
        public IEnumerator Invoke_LocalizetionManager_Translation()
        {
            IPreferenceManager preferenceManager = Substitute.For<IPreferenceManager>();
            Mocks.Add<IPreferenceManager>(preferenceManager);
            // LoadValue returns En for any fallback argument, so InitLanguage settles on En on
            // either remote-config branch.
            preferenceManager.LoadValue(KeysContainer.OptionsKeys.CurrentLanguage, Arg.Any<LanguageType>()).Returns(LanguageType.En);

            yield return LoadScene();

            ILocalizationManager localizationManager = context.GetBean<ILocalizationManager>();

            preferenceManager.Received(1);

            string testString1 = "testKey1";
            // The two keys are translated and the space between them passes through untouched.
            string testString2 = "~testKey1~ ~testKey2~";

            Assert.That(localizationManager.Translate(testString1), Is.EqualTo("test1"));
            Assert.That(localizationManager.Translate(testString2), Is.EqualTo("test1 test2"));
        }

        [UnityTest]
        public IEnumerator Invoke_LocalizetionManager_ChangeLanguage()
        {
            IPreferenceManager preferenceManager = Substitute.For<IPreferenceManager>();
            Mocks.Add<IPreferenceManager>(preferenceManager);
            preferenceManager.LoadValue(KeysContainer.OptionsKeys.CurrentLanguage, Arg.Any<LanguageType>()).Returns(LanguageType.En);

            yield return LoadScene();

            ILocalizationManager localizationManager = context.GetBean<ILocalizationManager>();

            string testString1 = "testKey1";
            string testString2 = "~testKey1~ ~testKey2~";

            Assert.That(localizationManager.Translate(testString1), Is.EqualTo("test1"));
            Assert.That(localizationManager.Translate(testString2), Is.EqualTo("test1 test2"));

            localizationManager.ChangeLanguage(LanguageType.Ru);

            Assert.That(localizationManager.Translate(testString1), Is.EqualTo("тест1"));
            Assert.That(localizationManager.Translate(testString2), Is.EqualTo("тест1 тест2"));
        }

        [UnityTest]
        public IEnumerator Invoke_LocalizetionManager_ChangeLanguageEvents()
        {
            IPreferenceManager preferenceManager = TestUtils.Mock<IPreferenceManager>();
            preferenceManager.LoadValue(KeysContainer.OptionsKeys.CurrentLanguage, Arg.Any<LanguageType>()).Returns(LanguageType.En);

            yield return LoadScene();

            ILocalizationManager localizationManager = context.GetBean<ILocalizationManager>();

            string testKey1 = "testKey1";
            string testKey2 = "~testKey1~ ~testKey2~";

            string translatedString1 = string.Empty;
            string translatedString2 = string.Empty;
            // The handler translates inside the event, so its results show whether the table was
            // refilled before RaiseEvent.
            localizationManager.AddListener(new LanguageChangedEvent(), (LanguageChangedEvent langEvent) => {
                translatedString1 = localizationManager.Translate(testKey1);
                translatedString2 = localizationManager.Translate(testKey2);
            });

            // The asserts follow ChangeLanguage with no yield, so they require the event to be
            // raised synchronously.
            localizationManager.ChangeLanguage(LanguageType.Ru);
            Assert.That(translatedString1, Is.EqualTo("тест1"));
            Assert.That(translatedString2, Is.EqualTo("тест1 тест2"));

            // A second switch checks that the listener stays registered across changes and now
            // sees the Fr strings.
            localizationManager.ChangeLanguage(LanguageType.Fr);
            Assert.That(translatedString1, Is.EqualTo("laTest1"));
            Assert.That(translatedString2, Is.EqualTo("laTest1 laTest2"));
        }

        [UnityTest]
        public IEnumerator Invoke_LocalizetionManager_LocalizedText()
        {
            IPreferenceManager preferenceManager = TestUtils.Mock<IPreferenceManager>();
            preferenceManager.LoadValue(KeysContainer.OptionsKeys.CurrentLanguage, Arg.Any<LanguageType>()).Returns(LanguageType.En);

            yield return LoadScene();
            ILocalizationManager localizationManager = context.GetBean<ILocalizationManager>();

            LocalizedText localizedText = Object.FindObjectOfType<LocalizedText>();
            // The scene's LocalizedText was already translated in its PostResolved; after the
            // switch its listener rewrites the text.
            Assert.That(localizedText.GetText(), Is.EqualTo("test1 test2 test1 test2"));

            localizationManager.ChangeLanguage(LanguageType.Ru);
            Assert.That(localizedText.GetText(), Is.EqualTo("тест1 тест2 тест1 тест2"));
        }


        [TearDown]
        public void DestroyEveryObject()
        {
            // Destroys only root objects, because DestroyImmediate on a root also removes its
            // children. Later array entries can therefore already be destroyed, which the null
            // check skips.
            GameObject[] freeObjects = Object.FindObjectsOfType<GameObject>();
            int objectCount = 0;
            foreach (var freeObject in freeObjects)
            {
                if (freeObject == null)
                    continue;

                if (freeObject.transform.parent == null)
                {
                    Object.DestroyImmediate(freeObject);
                    objectCount++;
                }
            }

            Debug.LogFormat("{0} objects destroyed", objectCount);
        }
    }
}
