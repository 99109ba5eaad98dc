/*
 * Localization contract: the current language, switching with LanguageChangedEvent listeners, text
 * translation, per-language fonts, and the available languages with their display names.
 */
using Brarorix.Concept.Common;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.Localization
{
    public interface ILocalizationManager: IBean, IEventController<LanguageChangedEvent>
    {
        LanguageType GetCurrentLanguageType();
        void ChangeLanguage(LanguageType newLanguage);

        string Translate(string text);

        Font GetFontForCurrentLanguage();
        Font GetFontForLanguage(LanguageType languageType);

        LanguageType[] GetAvaibleLanguages();
        string GetLanguageName(LanguageType languageType);
    }
}
