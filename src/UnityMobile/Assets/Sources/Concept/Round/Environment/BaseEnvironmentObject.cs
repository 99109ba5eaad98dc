/*
 * Hittable scene object naming its hit sound and hit effect; EnvironmentManager overwrites
 * ObjectID with the object's array index.
 */
using Brarorix.Concept.Round.Swarm;
using UnityEngine;
using UnityEngine.Serialization;

namespace Brarorix.Concept.Round.Environment
{
    public class BaseEnvironmentObject : Hittable
    {
        [SelectiveString("SoundTypes")]
        public string HitSoundType;
        [SelectiveString("VisualEffect")]
        public string HitVisualEffect;
        public int ObjectID;
    }
}
