// Stand-in for UnityEngine.PlayerPrefs (the Unity engine is not on these machines): strings kept in memory and
// written to PlayerPrefs.json under Application.persistentDataPath by Save() and on quit.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values = new Dictionary<string, object>();

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object value;
            return values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void Save()
        {
            JObject file = new JObject();
            foreach (KeyValuePair<string, object> value in values)
                file[value.Key] = new JObject { [value.Value.GetType().Name] = JToken.FromObject(value.Value) };
            File.WriteAllText(FilePath, file.ToString(Formatting.Indented));
        }

        internal static void Load()
        {
            values = new Dictionary<string, object>();
            if (!File.Exists(FilePath))
                return;
            foreach (KeyValuePair<string, JToken> entry in JObject.Parse(File.ReadAllText(FilePath)))
            {
                JProperty typed = ((JObject)entry.Value).First as JProperty;
                // Every entry is read back as a string, ignoring the type name written beside it;
                // Unity's PlayerPrefs keeps ints and floats as their own types.
                values[entry.Key] = typed.Value.Value<string>();
            }
        }
    }
}
