// Stand-in for UnityEngine.AudioClip (the Unity engine is not on these machines): a placeholder sound with a name and
// a length. Its samples are not here, so a clip lasts one second.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        [SerializeField]
        private float m_Length = 1f;

        private AudioClip()
        {
        }

        public float length
        {
            get { return m_Length; }
        }
    }
}
