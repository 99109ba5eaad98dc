/*
 * Environment object that can be destroyed: MaxHP sets its starting hit points, and the destroy
 * sound and effect play when hits bring them to zero.
 */
using Brarorix.Concept.Round.Swarm;
using UnityEngine;
using UnityEngine.Serialization;

namespace Brarorix.Concept.Round.Environment
{
    public class BreakingEnvironmentObject : BaseEnvironmentObject
    {
        public float MaxHP;
        [SelectiveString("SoundTypes")]
        public string DestroySoundType;
        [SelectiveString("VisualEffect")]
        public string DestroyVisualEffect;
    }
}
