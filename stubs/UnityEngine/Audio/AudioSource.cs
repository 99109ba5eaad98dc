// Stand-in for UnityEngine.AudioSource (the Unity engine is not on these machines): plays its clip silently. A
// playing source runs through the clip in real time (audio does not follow Time.timeScale) at the speed of its
// pitch, checked each frame after the scripts' Update (EngineLoop.EngineUpdate); at the clip's end it stops, or
// starts over when it loops. Disabling the source or deactivating its object stops it, as in Unity.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip m_audioClip;

        [SerializeField]
        private float m_Volume = 1f;

        [SerializeField]
        private float m_Pitch = 1f;

        [SerializeField]
        private bool m_Loop;

        private bool playing;
        private float playTime;

        static AudioSource()
        {
            EngineLoop.EngineUpdate += UpdateAll;
        }

        /// <summary>The clip to play; another clip stops the one that plays.</summary>
        public AudioClip clip
        {
            get { return m_audioClip; }
            set
            {
                if (!ReferenceEquals(m_audioClip, value))
                    Stop();
                m_audioClip = value;
            }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        /// <summary>The playing speed, kept within Unity's bounds (-3 to 3); a negative pitch plays backwards.</summary>
        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = Mathf.Clamp(value, -3f, 3f); }
        }

        public bool loop
        {
            get { return m_Loop; }
        }

        public bool isPlaying
        {
            get { return playing; }
        }

        /// <summary>Plays the clip from its start; a disabled source or one without a clip plays nothing.</summary>
        public void Play()
        {
            if (!isActiveAndEnabled || !gameObject.IsLive)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            playTime = 0f;
            playing = m_audioClip != null;
        }

        public void Stop()
        {
            playing = false;
            playTime = 0f;
        }

        private void OnDisable()
        {
            Stop();
        }

        private static void UpdateAll()
        {
            foreach (AudioSource source in FindObjectsOfType<AudioSource>())
            {
                if (!source.playing)
                    continue;
                if (source.m_audioClip == null)
                {
                    source.Stop();
                    continue;
                }
                float length = source.m_audioClip.length;
                source.playTime += Time.unscaledDeltaTime * Mathf.Abs(source.m_Pitch);
                if (source.playTime < length)
                    continue;
                if (source.m_Loop && length > 0f)
                    source.playTime = Mathf.Repeat(source.playTime, length);
                else
                    source.Stop();
            }
        }
    }
}
