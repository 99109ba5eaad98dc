// Stand-in for UnityEngine.QueryTriggerInteraction (the Unity engine is not on these machines): whether a physics
// query sees trigger colliders; UseGlobal follows Unity's default setting, which is that queries hit triggers.
namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Collide = 2
    }
}
