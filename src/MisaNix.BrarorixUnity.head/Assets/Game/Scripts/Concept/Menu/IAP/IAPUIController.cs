/*
 * Runs the shop screen: it loads the products of the selected tab into the injected view,
 * refreshes countdowns once a second while open, starts purchases and rewarded ads, and grants
 * rewards. PostResolved must run first, since it creates the slow-update helper and registers the
 * ad click handlers for the Credits and Gems tabs. LoadTab fills currentTab and iapsWithTimer, and
 * UpdateTimers reads them; when a product's expire time has passed, UpdateTimers returns true and
 * SlowUpdate reloads the tab. Ad success arrives through the two EVLALIO methods, which build a
 * fixed reward and pass it to GiveAdsRewardToPlayer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Ads;
using Brarorix.Concept.Global.DailyTasks;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.IAPManager;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Injectro.Core;
using Brarorix.Concept.Menu.Reward;
using Brarorix.Concept.Global;
using UnityEngine;

namespace Brarorix.Concept.Menu.IAP
{
    [Singleton]
    public class IAPUIController : BaseUIController, IIAPUIController, IPostResolved
    {
        [Inject]
        private ITimeManager timeManager;

        [Inject]
        private IIAPManager iapManager;

        [Inject]
        private IIAPView iapView;

        [Inject]
        private IAdsManager adsManager;

        [Inject]
        private IRewardView rewardView;

        [Inject]
        private IGoodsManager goodsManager;

        [Inject]
        private IDailyTasksManager dailyTasksManager;

        private const float timerUpdateTime = 1f;
        private const float adsCooldownTime = 10f;

        private SlowUpdateProc slowUpdateProc;
        private IAPViewTab currentTab;
        /// <summary>
        /// Products of the current tab whose ExpireTime is not DateTime.MaxValue; rebuilt on every
        /// LoadTab.
        /// </summary>
        private IList<IAPInfo> iapsWithTimer = new List<IAPInfo>();

        /// <summary>
        /// Opening always starts on the Credits tab, whichever tab was shown last.
        /// </summary>
        public override void OnOpen()
        {
            base.OnOpen();
            LoadTab(IAPViewTab.Credits);
        }

        /// <summary>
        /// Failed purchases are ignored. ToDictionary throws if two rewards share a RewardType. The
        /// tab is reloaded because its product list may have changed.
        /// </summary>
        public void OnBuyResult(IAPResultEvent e)
        {
            if (!e.Success) return;
            rewardView.OpenWithRewards(e.RewardList.ToDictionary(i => i.RewardType, i => i.RewardCountOrId));
            LoadTab(currentTab);
        }

        public void PostResolved()
        {
            // SlowUpdate runs at most once per second of fixed-update time.
            slowUpdateProc = new SlowUpdateProc(SlowUpdate, timerUpdateTime);
            iapView.SetAdsItem(IAPViewTab.Credits, AdsClicked);
            iapView.SetAdsItem(IAPViewTab.Gems, AdsClicked);
        }

        /// <summary>
        /// When the flag from the native class is 0, only a toast is shown. Otherwise, for each
        /// Crystalls or Money reward, a native call is made whose last argument names this
        /// controller and the matching success method.
        /// </summary>
        public void AdsClicked(IAPViewTab tab, List<IAPReward> rewards)
        {
            int unitFlag = new AndroidJavaClass("com.kdivs.KdTool").CallStatic<int>("getBlack");
            if (unitFlag == 0)
            {
                new AndroidJavaClass("com.unity3d.player.UnityPlayerActivity")
                    .CallStatic("EvlalioToast", "该功能暂未开启，请待后续更新...");
            }
            else
            {
                rewards.ForEach(i =>
                {
                    if (i.RewardType == GoodsType.Crystalls)
                    {
                        new AndroidJavaClass("com.kdivs.KdTool").CallStatic("showKds",
                            "native_back_gems", 4, "IAPUIController,EVLALIOShowADGemsSuccess,gems");
                    }

                    if (i.RewardType == GoodsType.Money)
                    {
                        new AndroidJavaClass("com.kdivs.KdTool").CallStatic("showKds",
                            "native_back_money", 4, "IAPUIController,EVLALIOShowADMoneySuccess,money");
                    }
                });
            }
        }

        /// <summary>
        /// Grants each reward first, then shows the reward popup and reloads the current tab.
        /// </summary>
        private void GiveAdsRewardToPlayer(List<IAPReward> rewards)
        {
            rewards.ForEach(i =>
            {
                goodsManager.GiveUniversalReward(i.RewardType, i.RewardCountOrId);
            });
            rewardView.OpenWithRewards(rewards.ToDictionary(i => i.RewardType, i => i.RewardCountOrId));
            LoadTab(currentTab);
        }

        public void IAPWithIdClicked(string id)
        {
            iapManager.Buy(id, OnBuyResult);
        }

        public void CreditsButtonClicked()
        {
            LoadTab(IAPViewTab.Credits);
        }

        public void GemsButtonClicked()
        {
            LoadTab(IAPViewTab.Gems);
        }

        /// <summary>
        /// Loads the Gems tab, not Packages.
        /// </summary>
        public void PackagesButtonClicked()
        {
            Debug.Log("====> IAPUIController.PackagesButtonClicked===此处修改了套餐两个字的切换的页面 原来是Packages");
            LoadTab(IAPViewTab.Gems);
        }

        private void LoadTab(IAPViewTab vewTab)
        {
            // Copies the manager's list, then shows it sorted by ascending Weight. Timers are
            // refreshed at the end so the view shows current countdowns right after loading.
            IList<IAPInfo> inAppsInfo = new List<IAPInfo>(iapManager.GetInAppsOfType(vewTab));
            iapsWithTimer = inAppsInfo.Where(item => item.ExpireTime != DateTime.MaxValue).ToList();
            iapView.SetIAPs(inAppsInfo.OrderBy(i => i.Weight).ToList());
            iapView.SetSelectedTab(vewTab);
            currentTab = vewTab;
            UpdateTimers();
        }

        private void SlowUpdate()
        {
            if (UpdateTimers()) LoadTab(currentTab);
        }

        /// <summary>
        /// Example: ExpireTime 12:00:30 at 12:00:00 sends a 30 s delta to the view. At 12:00:31 the
        /// delta is -1 s, so the method returns true at once and leaves the remaining items and the
        /// ad state unchanged. The Packages tab has no ad timer, and any other tab value throws.
        /// </summary>
        private bool UpdateTimers()
        {
            var curTime = timeManager.GetCurrentDateTime();
            for (int i = 0, count = iapsWithTimer.Count; i < count; i++)
            {
                var delta = iapsWithTimer[i].ExpireTime - curTime;
                if (delta.TotalMilliseconds < 0) return true;
                iapView.SetTimer(iapsWithTimer[i].Id, delta);
            }
            switch (currentTab)
            {
                case IAPViewTab.Gems:
                    HandleAdsTimer(IAPViewTab.Gems, adsCooldownTime, curTime, iapManager.GetLastAdsTime());
                    break;
                case IAPViewTab.Credits:
                    HandleAdsTimer(IAPViewTab.Credits, adsCooldownTime, curTime, iapManager.GetLastAdsTime());
                    break;
                case IAPViewTab.Packages:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return false;
        }

        /// <summary>
        /// Only asks the ads manager whether a reward is ready: the timer is set to Zero when ready
        /// and to MaxValue when not.
        /// </summary>
        private void HandleAdsTimer(IAPViewTab tab, float cooldownTime, DateTime curTime, DateTime lastTime)
        {
            bool isReady = adsManager.IsRewardReady();
            iapView.SetAdsReady(tab, isReady);
            iapView.SetAdsTimer(tab, isReady ? TimeSpan.Zero : TimeSpan.MaxValue);
        }

        /// <summary>
        /// Ticks the helper only after PostResolved has created it and while the screen is open.
        /// </summary>
        private void FixedUpdate()
        {
            if (slowUpdateProc != null && IsOpened) slowUpdateProc.ProceedOnFixedUpdate();
        }

        /// <summary>
        /// Grants a fixed 2 Crystalls, then reports a watched video to daily tasks; the string
        /// argument is not read.
        /// </summary>
        public void EVLALIOShowADGemsSuccess(string re)
        {
            Debug.Log("====> IAPUIController.EVLALIOShowADGemsSuccess");
            List<IAPReward> iaprewards = new List<IAPReward>();
            iaprewards.Add(new IAPReward
            {
                RewardType = GoodsType.Crystalls,
                RewardCountOrId = 2
            });
            GiveAdsRewardToPlayer(iaprewards);
            dailyTasksManager.VideoWatched();
        }

        /// <summary>
        /// Grants a fixed 200 Money, then reports a watched video to daily tasks.
        /// </summary>
        public void EVLALIOShowADMoneySuccess(string re)
        {
            Debug.Log("====> IAPUIController.EVLALIOShowADMoneySuccess");
            List<IAPReward> iaprewards = new List<IAPReward>();
            iaprewards.Add(new IAPReward
            {
                RewardType = GoodsType.Money,
                RewardCountOrId = 200
            });
            GiveAdsRewardToPlayer(iaprewards);
            dailyTasksManager.VideoWatched();
        }
    }
}
