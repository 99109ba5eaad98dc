/*
 * A reward popup that lists rewards as pooled rows under Content. The opening methods open the
 * view and then ask the controller about each reward. The controller calls back into
 * DisplayReward, which takes a row from the pool, resets its transform, fills it and keeps track
 * of it. Close hides the banner, closes the view and returns every tracked row to the pool.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Ads;
using Brarorix.Concept.Common.Pool;

namespace Brarorix.Concept.Menu.Reward
{
    public class RewardView: BaseView, IRewardView
    {
        public RectTransform Content;
        public RewardUIItem RewardUIItemPrefab;

        [Inject]
        private IRewardUIController controller;
        [Inject]
        private IPoolManager poolManager;
        [Inject]
        private IAdsManager adsManager;

        /// <summary>
        /// Rows currently borrowed from the pool. They stay owned by this view until Close hands
        /// them back.
        /// </summary>
        private readonly List<RewardUIItem> rewardItems = new List<RewardUIItem>();

        public void OpenWithSingleReward(GoodsType goodType, int count)
        {
            Open();
            controller.DisplayReward(goodType, count);
        }

        public void OpenWithRewards(Dictionary<GoodsType, int> rewards)
        {
            Open();
            foreach (var reward in rewards)
            {
                controller.DisplayReward(reward.Key, reward.Value);
            }
        }

        public override void Open()
        {
            // While the view is open, later open calls skip the banner and base open, so new
            // rewards are added to the rows already shown.
            if (IsOpened)
                return;
            
            base.Open();
            adsManager.ToggleBanner(true);
        }

        public override void Close()
        {
            adsManager.ToggleBanner(false);
            base.Close();
            DeInit();
        }

        public override IUIController GetCurrrentController()
        {
            return controller;
        }

        public override ViewType GetViewType()
        {
            return ViewType.PopUp;
        }

        public void AcceptClick()
        {
            Close();
        }

        public void DisplayReward(Sprite icon, string count)
        {
            var uiItem = poolManager.GetFromPool(RewardUIItemPrefab);
            // SetParent keeps the world position by default, so the scale and local position are
            // reset afterwards to sit the row correctly under Content.
            uiItem.transform.SetParent(Content);
            uiItem.transform.localScale = Vector3.one;
            uiItem.transform.localPosition = Vector3.zero;
            uiItem.Init(icon, count);
            rewardItems.Add(uiItem);
        }
        
        private void DeInit()
        {
            // Every tracked row is returned before the list is cleared, so the next opening starts
            // empty.
            for (int i = 0; i < rewardItems.Count; i++)
            {
                var rewardItem = rewardItems[i];
                poolManager.ReturnToPool(rewardItem);
            }
            rewardItems.Clear();
        }
    }
}
