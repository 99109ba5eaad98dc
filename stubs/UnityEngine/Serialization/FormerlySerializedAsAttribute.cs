// Stand-in for UnityEngine.Serialization.FormerlySerializedAsAttribute (the Unity engine is not on these machines):
// the old name of a renamed serialized field. The game only opens the namespace and puts the attribute on nothing;
// the namespace only has to exist, so it holds this attribute, without its members.
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public class FormerlySerializedAsAttribute : Attribute
    {
    }
}
