// Stand-in for UnityEngine.WrapMode (the Unity engine is not on these machines).
namespace UnityEngine
{
    public enum WrapMode
    {
        Loop = 2,
        PingPong = 4,
        ClampForever = 8,
        Clamp = 1
    }
}
