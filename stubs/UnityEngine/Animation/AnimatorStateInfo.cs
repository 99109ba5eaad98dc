// Stand-in for UnityEngine.AnimatorStateInfo (the Unity engine is not on these machines): the length in seconds of
// the state a layer is in.
namespace UnityEngine
{
    /// <summary>
    /// Only length is kept; Unity's struct also gives the state's hashes and normalized time.
    /// </summary>
    public struct AnimatorStateInfo
    {
        private readonly float m_Length;

        internal AnimatorStateInfo(float length)
        {
            m_Length = length;
        }

        public float length
        {
            get { return m_Length; }
        }
    }
}
