// Stand-in for UnityEngine.Playables.PlayableDirector (the Unity engine is not on these machines): plays a timeline
// of a given duration. Play starts it at initialTime; its time runs on each frame after the scripts' Update
// (EngineLoop.EngineUpdate) with the game time, and it stops when it reaches the duration. Stop, disabling it or
// deactivating its object stop it. The timeline's tracks are not here, so playing it moves nothing.
namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
        [SerializeField]
        private double m_Duration;

        [SerializeField]
        private double m_InitialTime;

        [SerializeField]
        private DirectorUpdateMode m_UpdateMode = DirectorUpdateMode.GameTime;

        private bool playing;
        private double time;

        static PlayableDirector()
        {
            EngineLoop.EngineUpdate += UpdateAll;
        }

        /// <summary>The timeline's length in seconds (Unity takes it from the timeline asset, which is not here).</summary>
        public double duration
        {
            get { return m_Duration; }
        }

        public double initialTime
        {
            get { return m_InitialTime; }
            set { m_InitialTime = value; }
        }

        public DirectorUpdateMode timeUpdateMode
        {
            get { return m_UpdateMode; }
            set { m_UpdateMode = value; }
        }

        public void Play()
        {
            if (!isActiveAndEnabled || !gameObject.IsLive)
                return;
            if (!playing)
                time = m_InitialTime;
            playing = true;
        }

        public void Stop()
        {
            playing = false;
            time = m_InitialTime;
        }

        private void OnDisable()
        {
            Stop();
        }

        private static void UpdateAll()
        {
            foreach (PlayableDirector director in FindObjectsOfType<PlayableDirector>())
            {
                if (!director.playing)
                    continue;
                director.time += Time.deltaTime;
                if (director.time >= director.m_Duration)
                    director.Stop();
            }
        }
    }
}
