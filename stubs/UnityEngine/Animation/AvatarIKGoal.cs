// Stand-in for UnityEngine.AvatarIKGoal (the Unity engine is not on these machines): the goals the game uses.
namespace UnityEngine
{
    /// <summary>
    /// Unity's LeftFoot (0) and RightFoot (1) are absent here.
    /// </summary>
    public enum AvatarIKGoal
    {
        LeftHand = 2,
        RightHand = 3
    }
}
