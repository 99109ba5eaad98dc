// Stand-in for Odin Inspector (Sirenix.OdinInspector, an editor plugin not on these machines). The game imports the
// namespace but puts none of its attributes on anything; the namespace only has to exist, so it holds the one Odin
// attribute that makes it: ShowInInspector, which shows a member in Unity's inspector, of which there is none here.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class ShowInInspectorAttribute : Attribute
    {
    }
}
