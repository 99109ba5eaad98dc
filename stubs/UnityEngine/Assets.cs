// Stand-in for UnityEngine.ScriptableObject and UnityEngine.TextAsset (the Unity engine is not on these machines):
// data assets that Resources loads from the files of src/Resources. A loaded ScriptableObject gets Unity's Awake and
// OnEnable.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        /// <summary>Unity's messages to an asset once its fields are set: Awake, then OnEnable.</summary>
        internal void Enable()
        {
            Send("Awake");
            Send("OnEnable");
        }

        private void Send(string message)
        {
            for (Type type = GetType(); type != typeof(ScriptableObject); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(this, null);
                    return;
                }
            }
        }
    }

    public class TextAsset : Object
    {
        private readonly string content;

        public TextAsset(string text)
        {
            content = text;
        }

        public string text
        {
            get { return content; }
        }

        public override string ToString()
        {
            return content;
        }
    }
}
