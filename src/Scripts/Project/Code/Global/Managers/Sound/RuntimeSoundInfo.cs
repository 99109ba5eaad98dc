/*
 * Value type pairing a clip with a source prefab; copies share both referenced objects.
 */
using UnityEngine;

namespace Brarorix.Concept.Global.Sound
{
    public struct RuntimeSoundInfo
    {
        public AudioClip Clip;
        public AudioSource SourcePrefab;
    }
}
