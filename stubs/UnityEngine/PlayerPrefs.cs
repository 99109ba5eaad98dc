// Stand-in for UnityEngine.PlayerPrefs (the Unity engine is not on these machines): ints, floats and strings kept
// in memory and written to PlayerPrefs.json under Application.persistentDataPath by Save() and on quit.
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

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object value;
            return values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            values[key] = value;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object value;
            return values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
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

        public static void DeleteKey(string key)
        {
            values.Remove(key);
        }

        public static void DeleteAll()
        {
            values.Clear();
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
                if (typed.Name == "Int32")
                    values[entry.Key] = typed.Value.Value<int>();
                else if (typed.Name == "Single")
                    values[entry.Key] = typed.Value.Value<float>();
                else
                    values[entry.Key] = typed.Value.Value<string>();
            }
        }
    }
}
