/*
 * Language picker view: draws one item per LanguageType with its name and Font, marks the selected
 * one and forwards item clicks.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Localization;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.Options
{
    public interface ILanguageView : IView, IBean
    {
        void DrawLanguageItem(LanguageType languageType, string languageName, Font font);
        void SetSelectedLanguage(LanguageType languageType);

        void LanguageItemClick(LanguageItem item);
    }
}
