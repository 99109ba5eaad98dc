/*
 * Manages one CSV text asset per language and converts it to and from key-to-translation
 * dictionaries. Each line is "key;translation", and lines are separated by '\n'.
 * InitLocalizationFiles caches the loaded assets, FillLanguageDictionary parses a cached asset
 * into the caller's dictionary, and RefreshLocalizationFiles rewrites each language's file on disk
 * so it holds a given set of keys. InitLocalizationFiles must run first; until then
 * AvaibleLanguages is empty and FillLanguageDictionary throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;
using UnityEngine;

namespace Brarorix.Concept.Global.Localization
{
    public class LocalizationFileManager
    {
        private const string LocalizationFilePrefix = "LocalizationFile";
        private const string LocalizationFileExtension = ".csv";
        private const string LocalizationFilesSavePath = "Assets/Brarorix/Concept/Global/Localization/Resources/";

        /// <summary>
        /// Holds only the languages whose asset loaded, so AvaibleLanguages lists exactly those.
        /// </summary>
        private readonly Dictionary<LanguageType, TextAsset> files = new Dictionary<LanguageType, TextAsset>();
        public LanguageType[] AvaibleLanguages => files.Keys.ToArray();

        public LocalizationFileManager()
        {

        }

        /// <summary>
        /// Skips None and any language already cached, so a repeat call only retries missing ones.
        /// A null load leaves that language out.
        /// </summary>
        public void InitLocalizationFiles()
        {
            foreach (LanguageType type in Enum.GetValues(typeof(LanguageType)))
            {
                if (type == LanguageType.None)
                    continue;

                if (files.ContainsKey(type))
                    continue;

                TextAsset file = LoadLocalizationFile(type);
                if (file != null)
                    files.Add(type, file);
            }
        }

        /// <summary>
        /// Throws for a language that was never cached. Entries are appended with Add, so a key
        /// already present in dictForFill throws; LocalizationManager clears the dictionary before
        /// calling.
        /// </summary>
        public void FillLanguageDictionary(LanguageType languageType, Dictionary<string, string> dictForFill)
        {
            if (!files.TryGetValue(languageType, out var textAsset))
                throw new Exception($"Localization file for '{languageType}' not find");

            var localizationDict = ParseCSVToDict(textAsset.text);
            foreach (var kvp in localizationDict)
                dictForFill.Add(kvp.Key, kvp.Value);
        }

        /// <summary>
        /// For every language except None, it parses the current file (empty text if loading
        /// failed), adds each missing key from allKeys with an empty translation, optionally drops
        /// keys absent from allKeys, and writes the file back. Existing translations are kept.
        /// Example: a file "a;x" and "b;y" with allKeys {b, c} and deleteUnusedKeys true is written
        /// back as "b;y" and "c;".
        /// </summary>
        public void RefreshLocalizationFiles(string[] allKeys, bool deleteUnusedKeys)
        {
            foreach (LanguageType languageType in Enum.GetValues(typeof(LanguageType)))
            {
                if (languageType == LanguageType.None)
                    continue;

                TextAsset localizationFile = LoadLocalizationFile(languageType);
                string localizationString = localizationFile == null ? string.Empty : localizationFile.text;

                var translationDict = ParseCSVToDict(localizationString);
                var unusedKeys = translationDict.Keys.ToList();

                for (int i = 0; i < allKeys.Length; i++)
                {
                    var key = allKeys[i];
                    if (!translationDict.ContainsKey(key))
                        translationDict.Add(key, string.Empty);

                    if (unusedKeys.Contains(key))
                        unusedKeys.Remove(key);
                }

                if (deleteUnusedKeys)
                {
                    for (int i = 0; i < unusedKeys.Count; i++)
                    {
                        var unusedKey = unusedKeys[i];
                        translationDict.Remove(unusedKey);
                    }
                }

                localizationString = ParseDictToCSV(translationDict);
                SaveLocalizationFile(languageType, localizationString);
            }
        }

        /// <summary>
        /// Skips empty and space-only lines. The key is the text before the first ';' and the
        /// translation is the text between the first and second ';'. A line with no ';' maps to an
        /// empty string. Because lines are split only on '\n', a trailing '\r' stays in the
        /// translation; Translate strips it later. A repeated key throws.
        /// </summary>
        private Dictionary<string, string> ParseCSVToDict(string csvFile)
        {
            Dictionary<string, string> localizationDict = new Dictionary<string, string>();

            foreach (var strLine in csvFile.Split('\n'))
            {
                if (string.IsNullOrEmpty(strLine) || strLine.StringIsWhiteSpaces())
                    continue;

                var keyAndTranslation = strLine.Split(';');
                string key = keyAndTranslation[0];
                string translation = keyAndTranslation.Length == 1 ? string.Empty : keyAndTranslation[1];

                if (localizationDict.ContainsKey(key))
                    throw new Exception($"Found duplicate key: '{key}.'");

                localizationDict.Add(key, translation);
            }

            return localizationDict;
        }

        /// <summary>
        /// Inverse of ParseCSVToDict: writes one "key;value" line per entry, each ended by '\n'.
        /// </summary>
        private string ParseDictToCSV(Dictionary<string, string> dict)
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (var kvp in dict)
                stringBuilder.Append(kvp.Key).Append(';').Append(kvp.Value).Append('\n');

            return stringBuilder.ToString();
        }

        private TextAsset LoadLocalizationFile(LanguageType languageType)
        {
            return Resources.Load<TextAsset>("Zh" + LocalizationFilePrefix);
        }

        private void SaveLocalizationFile(LanguageType languageType, string localizationString)
        {
            // For Ru this builds ".../Resources/RuLocalizationFile.csv", a path relative to the
            // working directory. StreamWriter overwrites any existing file.
            string path = LocalizationFilesSavePath + languageType + LocalizationFilePrefix + LocalizationFileExtension;
            StreamWriter writer = new StreamWriter(path);
            writer.Write(localizationString);
            writer.Flush();
            writer.Close();
        }

    }
}
