/*
 * Opens crates: for each reward slot it chooses the top or simple pool using a curve evaluated at
 * the stored opening count, then picks a weighted reward, shows it and credits it. The count comes
 * from preferences and starts at 10 when nothing is stored. It resets to 0 whenever a top reward
 * is drawn and is saved incremented after every opening.
 */
using Brarorix.Concept.Global.Goods;
using static Brarorix.Concept.Global.KeysContainer;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Menu.Reward;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.Crate
{
    [Singleton]
    public class CrateManager : MonoBehaviour, ICrateManager
    {
        [Inject]
        private IPreferenceManager preferenceManager;
        [Inject]
        private IRewardView rewardView;
        [Inject]
        private IGoodsManager goodsManager;

        public CrateDatabase Database;
        private const int OpenCountForMaxReward = 10;

        public void OpenCrate(GoodsType crateType)
        {
            // The crate type must have a config, since the result is dereferenced below.
            CrateConfig config = Database.GetCrateConfigByType(crateType);
            string key = CratesKeys[crateType];
            int openCount = preferenceManager.LoadValue<int>(key, OpenCountForMaxReward);

            for (int i = 0; i < config.RewardSlotCount; i++)
            {
                float curveValue = config.TopRewardChanceCurve.Evaluate(openCount);
                bool pullTheTopReward = UnityEngine.Random.Range(0f, 1f) <= curveValue;

                CrateReward[] rewardArray;

                if (pullTheTopReward)
                {
                    rewardArray = config.TopRewards;
                    // Resetting here means later slots of the same crate evaluate the curve at 0.
                    openCount = 0;
                }
                else
                {
                    rewardArray = config.SimpleRewards;
                }

                int rewardIndex = GetRandomRewardIndex(rewardArray);

                GiveRewardToPlayer(rewardArray[rewardIndex]);
            }

            // Example: a stored 3 with no top reward saves 4; a top reward in any slot saves 1.
            preferenceManager.SaveValue<int>(key, ++openCount);
        }

        private void GiveRewardToPlayer(CrateReward reward)
        {
            rewardView.OpenWithSingleReward(reward.GoodsType, reward.CountOrID);
            goodsManager.GiveUniversalReward(reward.GoodsType, reward.CountOrID);
        }

        /// <summary>
        /// Turns chances into running totals and returns the first index whose total reaches a
        /// random value in 0..sum. With 0.5, 0.3 and 0.2 the totals are 0.5, 0.8 and 1.0, so 0.6
        /// yields index 1. The backward loop stops at the first total below the value, which relies
        /// on the totals never decreasing. All-zero chances give index 0.
        /// </summary>
        private int GetRandomRewardIndex(CrateReward[] rewards)
        {

            float[] chances = new float[rewards.Length];

            for (int i = 0; i < rewards.Length; i++)
            {
                chances[i] = rewards[i].ProcentChance;
            }

            float summChances = 0;

            for (int i = 0; i < chances.Length; i++)
            {
                summChances += chances[i];
                chances[i] = summChances;
            }

            var randomValue = UnityEngine.Random.Range(0f, summChances);
            int rewardIndex = 0;

            for (int i = chances.Length - 1; i >= 0 ; i--)
            {
                float value = chances[i];
                if (randomValue <= value)
                    rewardIndex = i;
                else
                    break;
            }

            return rewardIndex;
        }
    }
}
