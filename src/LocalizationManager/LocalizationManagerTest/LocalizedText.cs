/*
 * Component that treats its UI Text's initial content as a key string. After injection it replaces
 * the text with the translation, and on each language change it translates again and resets the
 * font.
 */
using Brarorix.Concept.Common;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Global.Localization
{
    [RequireComponent(typeof(Text))]
    [PostResolveDependency(typeof(ILocalizationManager))]
    public class LocalizedText : MonoBehaviour, IPostResolved
    {
        [SerializeField]
        private bool inGlobalContext;
        [Inject]
        private ILocalizationManager localizationManager;

        private Text uiText;
        private string keyString;

        public void PostResolved()
        {
            uiText = gameObject.GetComponent<Text>();
            // The original text is kept as the key because uiText.text holds the translated string
            // from then on.
            keyString = uiText.text;

            TranslateText();
            localizationManager.AddListener(new LanguageChangedEvent(), (LanguageChangedEvent languageEvent) => {
                TranslateText();
            }, inGlobalContext ? EventContextType.Global : EventContextType.Scene);
        }


        public string GetText()
        {
            return uiText.text;
        }

        private void TranslateText()
        {
            // Translate runs twice per refresh, once only for this log, so a missing key is logged
            // twice and lookups are doubled.
            Debug.Log("====> LocalizedText ===" + localizationManager.Translate(keyString));
            uiText.text = localizationManager.Translate(keyString);
            uiText.font = localizationManager.GetFontForCurrentLanguage();
        }
    }
}
