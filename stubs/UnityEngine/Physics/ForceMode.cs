// Stand-in for UnityEngine.ForceMode (the Unity engine is not on these machines): the mode the game uses.
namespace UnityEngine
{
    public enum ForceMode
    {
        VelocityChange = 2
    }
}
