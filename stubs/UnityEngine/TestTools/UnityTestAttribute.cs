// Stand-in for UnityEngine.TestTools.UnityTestAttribute (the Unity engine is not on these machines): marks a
// coroutine test of Unity's Test Framework. Here it is a plain attribute, so the scene tests that carry it compile;
// nothing runs them.
using System;

namespace UnityEngine.TestTools
{
    [AttributeUsage(AttributeTargets.Method)]
    public class UnityTestAttribute : Attribute
    {
    }
}
