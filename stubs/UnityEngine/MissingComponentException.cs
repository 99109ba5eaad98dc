// Stand-in for UnityEngine.MissingComponentException (the Unity engine is not on these machines): thrown when a
// component that should be there is missing.
using System;

namespace UnityEngine
{
    public class MissingComponentException : SystemException
    {
        public MissingComponentException(string message) : base(message)
        {
        }
    }
}
