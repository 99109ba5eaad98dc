// Stand-in for UnityEngine.ScriptableObject and UnityEngine.TextAsset (the Unity engine is not on these machines):
// data assets that Resources loads from the files of src/Resources.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = "";
            return instance;
        }
    }

    public class TextAsset : Object
    {
        private readonly string content;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            content = text;
        }

        public string text
        {
            get { return content; }
        }

        public byte[] bytes
        {
            get { return System.Text.Encoding.UTF8.GetBytes(content); }
        }

        public override string ToString()
        {
            return content;
        }
    }
}
