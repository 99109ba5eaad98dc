// Stand-in for UnityEngine.Audio.AudioMixer (the Unity engine is not on these machines): holds the values of its
// exposed parameters and its snapshots. Its groups and effects are not here, so every parameter name is taken as
// exposed.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        private readonly Dictionary<string, AudioMixerSnapshot> snapshots = new Dictionary<string, AudioMixerSnapshot>();

        internal AudioMixer()
        {
        }

        /// <summary>The snapshot last transitioned to (not in Unity's API: Unity shows it in its editor only).</summary>
        public AudioMixerSnapshot CurrentSnapshot { get; internal set; }

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return parameters.TryGetValue(name, out value);
        }

        /// <summary>The snapshot of that name (the stand-in's mixer has each snapshot that is asked for).</summary>
        public AudioMixerSnapshot FindSnapshot(string name)
        {
            AudioMixerSnapshot snapshot;
            if (!snapshots.TryGetValue(name, out snapshot))
                snapshots[name] = snapshot = new AudioMixerSnapshot { name = name, audioMixer = this };
            return snapshot;
        }
    }
}
