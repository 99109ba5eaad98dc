// Stand-in for UnityEngine.Resources (the Unity engine is not on these machines): loads from the Resources folder
// beside the game's assembly (src/Resources, copied by the build). A TextAsset is a file's text; a ScriptableObject
// is read from <path>.json by Unity's serialization rules (a reference to another asset is its Resources path);
// an AnimationCurve is read as Unity writes it (its keys in m_Curve, its wrap modes in m_PreInfinity/m_PostInfinity);
// sprites, fonts, audio clips and the other art are blank placeholders named after the path; a prefab (a GameObject,
// or one of its components) is one that the host made in code and registered under its path. Loaded assets are kept,
// as Unity keeps them, until the player is reset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> Loaded = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();

        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            Converters = { new AssetReferenceConverter(), new AnimationCurveConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        private static string Folder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            Object asset;
            if (!Loaded.TryGetValue(key, out asset))
                Loaded[key] = asset = Read(path, systemTypeInstance);
            return asset;
        }

        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            return Load<T>(path);
        }

        /// <summary>Stand-in only: Unity's prefab assets are not here, so the host makes each prefab in code (see
        /// GameObject.CreatePrefab); a load of that path makes it once per player.</summary>
        public static void RegisterPrefab(string path, Func<GameObject> make)
        {
            Prefabs[path] = make;
        }

        internal static void UnloadAll()
        {
            Loaded.Clear();
        }

        private static Object Read(string path, Type type)
        {
            string folder = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
            string baseName = Path.GetFileName(path);
            string file = Directory.Exists(folder)
                ? Directory.GetFiles(folder).Where(candidate => Path.GetFileNameWithoutExtension(candidate) == baseName).OrderBy(candidate => candidate).FirstOrDefault()
                : null;

            Func<GameObject> make;
            if (Prefabs.TryGetValue(path, out make))
            {
                if (type == typeof(GameObject))
                    return make();
                if (typeof(Component).IsAssignableFrom(type))
                    return Load<GameObject>(path).GetComponent(type);
                if (type == typeof(Object) && file == null)
                    return Load<GameObject>(path);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (file == null || type.IsAbstract)
                    return null;
                ScriptableObject asset = (ScriptableObject)Activator.CreateInstance(type, true);
                JsonConvert.PopulateObject(File.ReadAllText(file), asset, Settings);
                SerializedFields.FillDefaults(asset);
                asset.name = baseName;
                asset.Enable();
                return asset;
            }
            if (type == typeof(TextAsset) || (type == typeof(Object) && file != null))
                return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = baseName };
            if (type.IsAbstract || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)
                || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return null;
            Object placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = baseName;
            return placeholder;
        }

        private class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return SerializedFields.Of(objectType).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }

        private class AssetReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                return reader.TokenType == JsonToken.String ? Load((string)reader.Value, objectType) : null;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteValue(((Object)value).name);
            }
        }

        /// <summary>Unity's AnimationCurve: keys of time, value, inSlope and outSlope, wrap modes 0 ping-pong,
        /// 1 loop, 2 clamp.</summary>
        private class AnimationCurveConverter : JsonConverter
        {
            private static readonly WrapMode[] WrapModes = { WrapMode.PingPong, WrapMode.Loop, WrapMode.ClampForever };

            public override bool CanWrite
            {
                get { return false; }
            }

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(AnimationCurve);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                    return null;
                JObject json = JObject.Load(reader);
                AnimationCurve curve = new AnimationCurve(json["m_Curve"].Select(key => new Keyframe((float)key["time"],
                    (float)key["value"], (float?)key["inSlope"] ?? 0F, (float?)key["outSlope"] ?? 0F)).ToArray());
                curve.preWrapMode = WrapModes[(int?)json["m_PreInfinity"] ?? 2];
                curve.postWrapMode = WrapModes[(int?)json["m_PostInfinity"] ?? 2];
                return curve;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }
    }
}
