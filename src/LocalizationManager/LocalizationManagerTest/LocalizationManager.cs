/*
 * Singleton component that owns the active language and its translation table, picks a font per
 * language, and broadcasts LanguageChangedEvent after each switch. After injection, PostResolved
 * indexes the inspector font settings, loads the CSV assets and chooses a starting language from
 * remote config and saved preferences. It chooses again whenever remote config finishes loading.
 * ChangeLanguage refills the table, raises the event and then saves the choice, so listeners
 * already read the new translations. Translate splits text on '~' and looks up each piece.
 */
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.RemoteConfig;
using Brarorix.Injectro.Core;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Brarorix.Concept.Global.Localization
{
    [Singleton]
    [PostResolveDependency(typeof(IPreferenceManager), typeof(IRemoteConfigManager))]
    public class LocalizationManager : MonoBehaviour, ILocalizationManager, IPostResolved
    {
        /// <summary>
        /// Set in the inspector. PostResolved adds each entry with Add, so two entries for the same
        /// language throw.
        /// </summary>
        public LanguageParametrs[] SpecificParametrs;
        public bool WriteUnusedKeysInFiles;

        private readonly Dictionary<LanguageType, string> languageNames = new Dictionary<LanguageType, string>
        {
            { LanguageType.En, "中文" },
            { LanguageType.Ru, "Русский" },
            { LanguageType.Bn, "বাংলা" },
            { LanguageType.De, "Deutsch" },
            { LanguageType.Fr, "Français" },
            { LanguageType.Es, "Spanish" },
            { LanguageType.It, "Italian" },
            { LanguageType.Ko, "우리말" },
            { LanguageType.Ms, "بهاس ملايو" },
            { LanguageType.Nl, "Nederlands" },
            { LanguageType.Pt, "Português" },
            { LanguageType.Tr, "Türkçe" },
            { LanguageType.Ur, "اردو\u200E" },
        };

        /// <summary>
        /// Translations for currentLanguage only; ChangeLanguage clears and refills it.
        /// </summary>
        private readonly Dictionary<string, string> translations = new Dictionary<string, string>();
        private readonly Dictionary<LanguageType, LanguageParametrs> typeToParametrs = new Dictionary<LanguageType, LanguageParametrs>();

        private readonly List<string> keysList = new List<string>();
        /// <summary>
        /// Keys that Translate could not find, each stored once.
        /// </summary>
        private readonly List<string> unusedKeys = new List<string>();

        private readonly LocalizationFileManager fileManager;

        [Inject]
        private IPreferenceManager preferenceManager;
        [Inject]
        private ILoadSceneManager loadSceneManager;
        [Inject]
        private IRemoteConfigManager remoteConfigManager;


        /// <summary>
        /// Created in PostResolved, so AddListener and RemoveListener need PostResolved to have run
        /// first.
        /// </summary>
        private EventController<LanguageChangedEvent> eventController;

        private LanguageType currentLanguage;
        private Font standartFont;

        public LocalizationManager()
        {
            fileManager = new LocalizationFileManager();
        }

        public void PostResolved()
        {
            for (int i = 0; i < SpecificParametrs.Length; i++)
            {
                LanguageParametrs specParam = SpecificParametrs[i];
                typeToParametrs.Add(specParam.LanguageType, specParam);
            }

            fileManager.InitLocalizationFiles();

            eventController = new EventController<LanguageChangedEvent>(loadSceneManager, true);
            standartFont = Resources.GetBuiltinResource<Font>("Arial.ttf");
            // None differs from every real language, so InitLanguage's first ChangeLanguage passes
            // the equality check unless the chosen language is None itself.
            currentLanguage = LanguageType.None;

            InitLanguage();
            // When remote config loads, the language is chosen again because IsSystemLanguage may
            // have changed. ChangeLanguage ignores the call if the result is the same language.
            remoteConfigManager.AddListener(new OnLoadRemoteConfigEvent(), i => InitLanguage(), EventContextType.Global);

        }

        public LanguageType GetCurrentLanguageType()
        {
            return currentLanguage;
        }

        public void ChangeLanguage(LanguageType newLanguage)
        {
            // A same-language call returns before anything else, so no event is raised and nothing
            // is saved.
            if (newLanguage == currentLanguage)
                return;

            currentLanguage = newLanguage;
            translations.Clear();

            // Throws if the new language had no file loaded. By that point currentLanguage is
            // already set and translations are empty.
            fileManager.FillLanguageDictionary(currentLanguage, translations);
            // Raised before saving, so a handler that calls Translate already gets the new
            // strings.
            eventController.RaiseEvent(new LanguageChangedEvent());
            preferenceManager.SaveValue(KeysContainer.OptionsKeys.CurrentLanguage, currentLanguage);
        }

        /// <summary>
        /// Example: "~testKey1~ ~testKey2~" splits into testKey1, " " and testKey2. Each key is
        /// replaced by its translation and the space is kept, giving "test1 test2". A missing key
        /// is logged, returned as is and added to unusedKeys.
        /// </summary>
        public string Translate(string text)
        {
            keysList.Clear();
            text.SpliTextOnKeys(keysList, false);

            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < keysList.Count; i++)
            {
                var key = keysList[i];
                string translation = key;

                // Space-only pieces skip the lookup and keep the key. A failed TryGetValue sets
                // translation to null, which is why it is reset to the key below.
                if (!key.StringIsWhiteSpaces() && !translations.TryGetValue(key, out translation))
                {
                    Debug.Log("Not found treanslation for: '" + key + "'.");
                    translation = key;

                    if (!unusedKeys.Contains(key))
                        unusedKeys.Add(key);
                }

                stringBuilder.Append(translation);
            }

            // Strips '\r' left over from CSV lines ending in "\r\n". Turns a literal backslash
            // followed by 'n' into a real newline, so a translation can hold line breaks within
            // one CSV line.
            stringBuilder.Replace("\r", string.Empty).Replace("\\n", "\n");

            return stringBuilder.ToString();
        }

        public Font GetFontForCurrentLanguage()
        {
            return GetFontForLanguage(currentLanguage);
        }

        /// <summary>
        /// Uses the built-in Arial font when the language has no inspector entry or its entry has
        /// no font.
        /// </summary>
        public Font GetFontForLanguage(LanguageType languageType)
        {
            Font font;
            if (typeToParametrs.TryGetValue(languageType, out LanguageParametrs specificParametrs))
            {
                if (specificParametrs.LanguageFont != null)
                    font = specificParametrs.LanguageFont;
                else
                    font = standartFont;
            }
            else
                font = standartFont;


            return font;
        }

        public LanguageType[] GetAvaibleLanguages()
        {
            return fileManager.AvaibleLanguages;
        }

        /// <summary>
        /// Throws for any language missing from languageNames, such as None.
        /// </summary>
        public string GetLanguageName(LanguageType languageType)
        {
            string languageName;
            if (!languageNames.TryGetValue(languageType, out languageName))
                throw new System.Exception($"Not found language name for type: '{languageType}'.");

            return languageName;
        }

        /// <summary>
        /// The context defaults to Scene; the call is passed to the controller created in
        /// PostResolved.
        /// </summary>
        public void AddListener(LanguageChangedEvent baseEvent, System.Action<LanguageChangedEvent> action, EventContextType eventContextType = EventContextType.Scene)
        {
            eventController.AddListener(baseEvent, action, eventContextType);
        }

        public void RemoveListener(LanguageChangedEvent baseEvent, System.Action<LanguageChangedEvent> action, EventContextType eventContextType = EventContextType.Scene)
        {
            eventController.RemoveListener(baseEvent, action, eventContextType);
        }

        private void InitLanguage()
        {
            var lang = Application.systemLanguage;
            LanguageType languageType;

            // The parsed system language is offered as LoadValue's fallback only when remote
            // config enables IsSystemLanguage and the user has not changed the language manually;
            // otherwise En is offered. Either way, a saved CurrentLanguage is what LoadValue is
            // asked for.
            if (remoteConfigManager.GetBoolValue(RemoteConfigParameterName.IsSystemLanguage) && !preferenceManager.LoadValue(KeysContainer.OptionsKeys.LanguageCustomChanged, false)) {
                languageType = preferenceManager.LoadValue(KeysContainer.OptionsKeys.CurrentLanguage, ParseSystemLanguageToLanguageType(lang));
            } else {
                languageType = preferenceManager.LoadValue(KeysContainer.OptionsKeys.CurrentLanguage, LanguageType.En);
            }
            

            ChangeLanguage(languageType);
        }

        
        /// <summary>
        /// Only Russian and French map to their own types; every other system language becomes En.
        /// </summary>
        LanguageType ParseSystemLanguageToLanguageType(SystemLanguage sysLanguage)
        {
            switch (sysLanguage)
            {
                case SystemLanguage.Russian:
                    return LanguageType.Ru;
                case SystemLanguage.French:
                    return LanguageType.Fr;
                default:
                    return LanguageType.En;
            }
        }

        private void WriteUnusedKeys()
        {
            if (!WriteUnusedKeysInFiles || unusedKeys.Count == 0)
                return;

            fileManager.RefreshLocalizationFiles(unusedKeys.ToArray(), false);
        }

        private void OnApplicationQuit()
        {
        }
    }
}
