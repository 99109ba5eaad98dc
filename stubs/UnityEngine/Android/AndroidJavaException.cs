// Stand-in for UnityEngine.AndroidJavaException (the Unity engine and Android are not on these machines): what a
// Java call throws when the class or the method it names does not exist, or the Java code throws.
using System;

namespace UnityEngine
{
    public sealed class AndroidJavaException : Exception
    {
        internal AndroidJavaException(string message) : base(message)
        {
        }
    }
}
