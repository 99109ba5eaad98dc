/*
 * Pickup that hands out a random amount of money.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.PickUp
{
    public class MoneyPickUpObject : BasePickUpObject
    {
        [SerializeField] 
        private Vector2Int moneyDropRange;

        public int GetMoneyCout()
        {
            // Integer Random.Range excludes its upper bound, so the +1 makes y inclusive: a range
            // of (5,10) yields 5 to 10.
            return Random.Range(moneyDropRange.x, moneyDropRange.y + 1);
        }
    }
}
