/*
 * Hands out a fixed set of pick-up types one at a time, in random order, all at one position.
 * After each drop it waits a random delay before the next. The manager polls NeedDrop every frame
 * and takes one type whenever it returns true.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Concept.Round.PickUp
{
    public class PickUpDropper
    {
        private readonly float maxTime;

        private readonly List<PickUpType> pickUps;

        private float nextDropTime;

        private Vector3 dropPosition;

        public PickUpDropper(PickUpType[] pickUpTypes, Vector3 pos, float maxDropTime)
        {
            maxTime = maxDropTime;

            pickUps = new List<PickUpType>(pickUpTypes);

            // Starting at the current time makes the first drop due on the first check.
            nextDropTime = Time.time;

            dropPosition = pos;
        }

        public bool NeedDrop()
        {
            return nextDropTime <= Time.time && !IsEndDrop();
        }

        public PickUpType GetPickUpTypeToDrop()
        {
            // The int overload excludes its upper bound, so the index stays inside the list.
            // Callers must check NeedDrop first, because indexing an empty list throws.
            PickUpType pickUpType = pickUps[Random.Range(0, pickUps.Count)];

            // Remove deletes only the first equal entry, so duplicate types such as three small
            // money drops each yield one drop.
            pickUps.Remove(pickUpType);

            nextDropTime = Time.time + Random.Range(0f, maxTime);
            return pickUpType;
        }

        public Vector3 GetDropPosition()
        {
            return dropPosition;
        }

        public bool IsEndDrop()
        {
            return pickUps.Count <= 0;
        }
    }
}
