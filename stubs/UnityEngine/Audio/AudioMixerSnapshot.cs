// Stand-in for UnityEngine.Audio.AudioMixerSnapshot (the Unity engine is not on these machines): a stored state of a
// mixer. Nothing sounds here and the snapshot's values are not here, so a transition to it changes nothing.
namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        internal AudioMixerSnapshot()
        {
        }

        public void TransitionTo(float timeToReach)
        {
        }
    }
}
