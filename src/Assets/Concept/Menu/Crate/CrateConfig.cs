/*
 * Serializable crate definitions: slot count, a curve that gives the top-reward chance, and the
 * simple and top reward pools.
 */
using Brarorix.Concept.Global.Goods;
using UnityEngine;

namespace Brarorix.Concept.Menu.Crate
{
    [System.Serializable]
    public class CrateConfig
    {
        public GoodsType CrateType;
        public int RewardSlotCount;
        public AnimationCurve TopRewardChanceCurve;
        public CrateReward[] SimpleRewards;
        public CrateReward[] TopRewards;
    }

    [System.Serializable]
    public class CrateReward
    {
        public GoodsType GoodsType;
        public int CountOrID;
        /// <summary>
        /// Used as a relative weight: a pool's chances are summed, not required to total 1.
        /// </summary>
        [Range(0f, 1f)]
        public float ProcentChance;
    }
}
