/*
 * Serializable wrapper for one pedestrian type name chosen in the inspector; areas keep a list of
 * them.
 */
using System;
using UnityEngine;

namespace Brarorix.Concept.Round.Pedestrians
{
    [Serializable]
    public class PedestrianName
    {
        [SelectiveString("MobNames")] public string Pedestrian;
    }
}
