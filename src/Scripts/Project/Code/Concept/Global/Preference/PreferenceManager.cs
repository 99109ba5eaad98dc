using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.Preference
{
    /// <summary>
    /// Keeps each value as a PlayerPrefs string: its JSON, under the key that the key builder makes of the caller's key.
    /// </summary>
    [Singleton]
    public class PreferenceManager : MonoBehaviour, IPreferenceManager
    {
        [Inject]
        private IJSONSerializer serializer;
        [Inject]
        private ISerializationKeyBuilder keyBuilder;

        public void SaveValue<T>(string key, T value)
        {
            PlayerPrefs.SetString(keyBuilder.BuildKey(key), serializer.Serialize(value));
        }

        public T LoadValue<T>(string key, T defaultValue)
        {
            string builtKey = keyBuilder.BuildKey(key);
            return PlayerPrefs.HasKey(builtKey) ? serializer.Deserialize<T>(PlayerPrefs.GetString(builtKey)) : defaultValue;
        }

        public void EmergencySave()
        {
            PlayerPrefs.Save();
        }
    }
}
