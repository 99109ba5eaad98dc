// Stand-in for UnityEngine.Serialization.FormerlySerializedAsAttribute (the Unity engine is not on these machines):
// the old name of a renamed serialized field. The game only opens the namespace; this is its content in Unity.
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        private readonly string m_oldName;

        public FormerlySerializedAsAttribute(string oldName)
        {
            m_oldName = oldName;
        }

        public string oldName
        {
            get { return m_oldName; }
        }
    }
}
