/*
 * Energy popup that shows a banner ad while open and hides it on close or when focus is lost. On
 * focus it enables the watch-video button only if a reward ad is ready. Another button switches to
 * the item shop on the small battery. A watched video earns one SmallBattery, the reward popup and
 * a daily-task video count.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Ads;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.DailyTasks;
using Brarorix.Concept.Menu.Items;
using Brarorix.Concept.Menu.Reward;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Energy
{
	public class EnergyView : BaseView, IEnergyView
    {
        [SerializeField]
        private Button watchVideoButton;
        
        [Inject] private IItemShopView itemShopView;
        [Inject] private IAdsManager adsManager;
        [Inject] private IGoodsManager goodsManager;
        [Inject] private IRewardView rewardView;
        [Inject] private IDailyTasksManager dailyTasksManager;

        public override void Open()
        {
            base.Open();
            
            adsManager.ToggleBanner(true);
        }

        public override void Close()
        {
            // The banner is hidden before the base close runs, the reverse of Open, which shows it
            // after the base open.
            adsManager.ToggleBanner(false);
            
            base.Close();
        }

        public override void OnFocus()
        {
            base.OnFocus();
            
            watchVideoButton.interactable = adsManager.IsRewardReady();
        }

        public override void OnFocusLost()
        {
            adsManager.ToggleBanner(false);
            
            base.OnFocusLost();
        }

        public override IUIController GetCurrrentController()
        {
            return null;
        }

        public override ViewType GetViewType()
        {
            return ViewType.PopUp;
        }

        public void ChangeBatteriesClick()
        {
            Close();
            itemShopView.OpenOnItem(GoodsType.SmallBattery);
        }

        public void WatchVideoClick()
        {
            Debug.Log("====> EnergyView.WatchVideoClick===看视频的点击事件=="+name);
            // AndroidJavaClass works only in an Android player. This click grants nothing itself;
            // the reward is given in ZjzOnEnergySuccess.
            AndroidJavaClass javaClass = new AndroidJavaClass("com.kdivs.KdTool");
            javaClass.CallStatic("showKds", "video", 13, "EnergyViewPopUp,ZjzOnEnergySuccess,energy");
        }

        private void OnVideoAdResult(AdsResult result)
        {
            // Only a finished ad is rewarded; any other result gives nothing.
            if (result == AdsResult.Finished)
            {
                goodsManager.GiveUniversalReward(GoodsType.SmallBattery, 1);
                rewardView.OpenWithSingleReward(GoodsType.SmallBattery, 1);
                
                dailyTasksManager.VideoWatched();
            }
        }

        public void ZjzOnEnergySuccess(string re)
        {
            // Grants the same reward as a finished ad in OnVideoAdResult; the string argument is
            // not read.
            Debug.Log("====> EnergyView.ZjzOnEnergySuccess"); ;

            goodsManager.GiveUniversalReward(GoodsType.SmallBattery, 1);
            rewardView.OpenWithSingleReward(GoodsType.SmallBattery, 1);

            dailyTasksManager.VideoWatched();
        }
    }
}
