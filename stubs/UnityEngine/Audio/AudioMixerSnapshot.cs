// Stand-in for UnityEngine.Audio.AudioMixerSnapshot (the Unity engine is not on these machines): a stored state of a
// mixer. Nothing sounds here and the snapshot's values are not here, so a transition to it only makes it its
// mixer's current snapshot.
namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        internal AudioMixerSnapshot()
        {
        }

        public AudioMixer audioMixer { get; internal set; }

        /// <summary>
        /// timeToReach is ignored and the switch is immediate, whereas Unity blends to the snapshot
        /// over that many seconds.
        /// </summary>
        public void TransitionTo(float timeToReach)
        {
            if (audioMixer != null)
                audioMixer.CurrentSnapshot = this;
        }
    }
}
