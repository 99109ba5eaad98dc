// Stand-in for UnityEngine.AnimatorStateInfo (the Unity engine is not on these machines): the state a layer is in,
// its length in seconds and how far it has played (normalizedTime: 1 per time through, growing on as it loops).
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string m_Name;
        private readonly string m_Layer;
        private readonly float m_Length;
        private readonly float m_NormalizedTime;

        internal AnimatorStateInfo(string name, string layer, float length, float normalizedTime)
        {
            m_Name = name;
            m_Layer = layer;
            m_Length = length;
            m_NormalizedTime = normalizedTime;
        }

        public float length
        {
            get { return m_Length; }
        }

        public float normalizedTime
        {
            get { return m_NormalizedTime; }
        }

        /// <summary>Whether the state has this name, alone or with its layer's ("Base Layer.Idle"), as in Unity.</summary>
        public bool IsName(string name)
        {
            return m_Name != null && (name == m_Name || name == m_Layer + "." + m_Name);
        }
    }
}
