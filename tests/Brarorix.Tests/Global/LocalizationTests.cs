/*
 * Builds a scene holding a LocalizedText preset and gives its Text a string of tilde keys. It then
 * checks that the text shows the translated words in the language's font, that an untranslated key
 * is shown as it is, that a language change swaps the font, and that the chosen language outlasts
 * a restart.
 */
using Brarorix.Concept.Global.Localization;
using Brarorix.Host;
using Brarorix.Injectro.Core;
using NUnit.Framework;
using UnityEngine.UI;

namespace Brarorix.Tests.Global
{
    public class LocalizationTests : GameTest
    {
        [Test]
        public void A_localized_text_shows_the_translation_of_its_key_and_follows_a_language_change()
        {
            Boot();
            Text text = null;
            Load("Localized", () =>
            {
                text = SceneBuilder.Preset(SceneBuilder.Context<SceneContext>(), typeof(LocalizedText)).GetComponent<Text>();
                // Each ~KEY~ is replaced on its own, so the space between the keys stays in the
                // result.
                text.text = "~LEVEL~ ~YES~";
            });
            Assert.That(text.text, Is.EqualTo("等级 是"));
            Assert.That(text.font.name, Is.EqualTo("Arial.ttf"));
            Assert.That(Bean<ILocalizationManager>().Translate("~LEVEL~ ~ARENA~"), Is.EqualTo("等级 ARENA"), "a key without a translation shows itself");

            Do("click LocalizationManager.ChangeLanguage Ko");

            Assert.That(text.text, Is.EqualTo("等级 是"), "every language reads the Zh file");
            Assert.That(text.font.name, Is.EqualTo("NotoSansKR"));
            Restart();
            Assert.That(Bean<ILocalizationManager>().GetCurrentLanguageType(), Is.EqualTo(LanguageType.Ko));
        }
    }
}
