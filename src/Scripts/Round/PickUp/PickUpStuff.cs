/*
 * Rolls which pickups drop: GetDtopStuff draws one random value in [0,1] and returns the type of
 * every entry whose probability range contains it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Concept.Round.PickUp
{
    [Serializable]
    public class PickUpStuff
    {
        public List<PickUpProbability> Stuff;


        public PickUpType[] GetDtopStuff()
        {
            var current = new List<PickUpType>();
            // One roll is shared per call, so overlapping ranges drop together and disjoint ranges
            // exclude each other. With A at [0,0.3] and B at [0.2,0.5], a roll of 0.25 drops both
            // and 0.4 drops only B.
            var value = UnityEngine.Random.Range(0, 1f);
           
            if (Stuff == null || Stuff.Count <= 0) return current.ToArray();
            foreach (var t in Stuff)
            {
                if (!t.IsContaints(value)) continue;
                current.Add(t.PickUpType);
            }

            return current.ToArray();
        }
    }

    [Serializable]
    public class PickUpProbability
    {
        public PickUpType PickUpType;
        public Vector2 Probability;

        /// <summary>
        /// Bounds are inclusive and may be given in either order, so (0.5, 0.2) acts like (0.2,
        /// 0.5).
        /// </summary>
        public bool IsContaints(float value)
        {
            if (Probability.x > Probability.y)
                return Probability.x >= value && Probability.y <= value;
            return Probability.y >= value && Probability.x <= value;
        }
    }
}
