// Stand-in for UnityEngine.AvatarIKHint (the Unity engine is not on these machines): the hint the game uses.
namespace UnityEngine
{
    /// <summary>
    /// Unity's LeftKnee, RightKnee and LeftElbow (0 to 2) are absent here.
    /// </summary>
    public enum AvatarIKHint
    {
        RightElbow = 3
    }
}
