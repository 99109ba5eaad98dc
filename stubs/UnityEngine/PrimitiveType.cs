// Stand-in for UnityEngine.PrimitiveType (the Unity engine is not on these machines): the kind of object that
// GameObject.CreatePrimitive makes; the game asks for a capsule.
namespace UnityEngine
{
    public enum PrimitiveType
    {
        Capsule = 1
    }
}
