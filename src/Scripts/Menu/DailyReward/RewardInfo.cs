/*
 * One reward entry: the Sprite to show and its count.
 */
using UnityEngine;

namespace Brarorix.Concept.Menu.DailyReward
{
    public struct RewardInfo
    {
        public Sprite Image;
        public int Count;
    }
}
