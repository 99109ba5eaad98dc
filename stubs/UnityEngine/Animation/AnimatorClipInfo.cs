// Stand-in for UnityEngine.AnimatorClipInfo (the Unity engine is not on these machines): a clip that a layer plays.
namespace UnityEngine
{
    public struct AnimatorClipInfo
    {
        private readonly AnimationClip m_Clip;

        internal AnimatorClipInfo(AnimationClip clip)
        {
            m_Clip = clip;
        }

        public AnimationClip clip
        {
            get { return m_Clip; }
        }
    }
}
