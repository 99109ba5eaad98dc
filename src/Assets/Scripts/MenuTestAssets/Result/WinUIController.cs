/*
 * Controls the win popup's double-reward offer. Each time it gains focus, it shows the double
 * button only if a rewarded ad is ready, a random roll falls within doubleRewardChance, and the
 * current mission line is Main or Support. A click logs and then calls the static Java method
 * showKds with "video", 9 and a string that lists this class and ZjzDoubleRewardsSuccess.
 * ZjzDoubleRewardsSuccess hides the button and adds the shown reward's total to money. It then
 * starts the doubling animation and reports a watched video.
 */
using System.Collections.Generic;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Ads;
using Brarorix.Concept.Global.DailyTasks;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Menu.Missions;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.Result
{
    [Singleton]
    public class WinUIController : BaseUIController, IWinUIController
    {
        /// <summary>
        /// Only missions on these line types can offer doubled rewards.
        /// </summary>
        private static List<MissionsLineType> availableLineTypesForDoubleRewards = new List<MissionsLineType>() {
            MissionsLineType.Main,
            MissionsLineType.Support
        };

        /// <summary>
        /// A probability from 0 to 1. With 0.3, a roll of 0.25 passes and a roll of 0.4 fails. At 1
        /// the roll always passes, because the upper bound is inclusive.
        /// </summary>
        [SerializeField, Range(0f, 1f)]
        private float doubleRewardChance;

        [Inject]
        private IAdsManager adsManager;
        [Inject]
        private IWinView winView;
        [Inject]
        private IMissionsManager missionsManager;
        [Inject]
        private IInfoStashManager infoStashManager;
        [Inject]
        private IGoodsManager goodsManager;
        [Inject]
        private IDailyTasksManager dailyTasksManager;
        
        
        #region 界面控制API

        public override void OnFocus()
        {
            base.OnFocus();
            CalculateDoublePossibility();
        }

        public void DoubleRewardsClicked()
        {
            Debug.Log("====> WinUIController.DoubleRewardsClicked   双倍按钮领取位置==="+name);

            new AndroidJavaClass("com.kdivs.KdTool").CallStatic("showKds","video",9,"WinUIController,ZjzDoubleRewardsSuccess,double");
        }

        #endregion
        
        /// <summary>
        /// 计算是否可以翻倍
        /// </summary>
        private void CalculateDoublePossibility()
        {
            MissionsLineType type = missionsManager.GetLineTypeByLineID(infoStashManager.GetLineID());
            // Because && short-circuits, the random roll is only drawn when an ad is ready.
            bool isAvailable = adsManager.IsRewardReady() && UnityEngine.Random.Range(0f, 1f) <= doubleRewardChance && availableLineTypesForDoubleRewards.Contains(type);
            winView.ToggleDoubleRewardsButton(isAvailable);
        }

        private void beh(AdsResult result)
        {
            winView.ToggleDoubleRewardsButton(false);
            if (result == AdsResult.Finished)
            {
                MissionReward reward = winView.GetShowedReward();
                goodsManager.Money += reward.Total();
                winView.AnimateDoubleRewards();
                dailyTasksManager.VideoWatched();
            }
        }

        public void ZjzDoubleRewardsSuccess(string re)
        {
            Debug.Log("====> WinUIController.ZjzDoubleRewardsSuccess");

            // The button is hidden first so the offer cannot be claimed again for the same reward.
            winView.ToggleDoubleRewardsButton(false);
            MissionReward reward = winView.GetShowedReward();
            // Adds the displayed reward's Total once more; a shown total of 210 adds 210 to money.
            goodsManager.Money += reward.Total();
            winView.AnimateDoubleRewards();
            dailyTasksManager.VideoWatched();
        }
    }
}
