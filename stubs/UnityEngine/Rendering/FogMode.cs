// Stand-in for UnityEngine.FogMode (the Unity engine is not on these machines).
namespace UnityEngine
{
    public enum FogMode
    {
        Linear = 1,
        ExponentialSquared = 3
    }
}
