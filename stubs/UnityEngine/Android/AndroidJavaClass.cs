// Stand-in for UnityEngine.AndroidJavaClass (the Unity engine and Android are not on these machines): a Java class
// found by name, "com.kdivs.KdTool", among the Java stand-ins of these stubs, for its static methods.
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
