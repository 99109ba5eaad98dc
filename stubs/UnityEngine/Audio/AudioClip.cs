// Stand-in for UnityEngine.AudioClip (the Unity engine is not on these machines): a placeholder sound with a name and
// a length. Its samples are not here, so the length is the stand-in's to set; a clip lasts one second unless set.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        [SerializeField]
        private float m_Length = 1f;

        private AudioClip()
        {
        }

        /// <summary>The clip's length in seconds (the setter is the stand-in's: Unity takes it from the samples).</summary>
        public float length
        {
            get { return m_Length; }
            set { m_Length = Mathf.Max(0f, value); }
        }
    }
}
