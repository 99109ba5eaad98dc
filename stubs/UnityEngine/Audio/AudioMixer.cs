// Stand-in for UnityEngine.Audio.AudioMixer (the Unity engine is not on these machines): holds the values of its
// exposed parameters. Its groups and effects are not here, so every parameter name is taken as exposed.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        internal AudioMixer()
        {
        }

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }
    }
}
