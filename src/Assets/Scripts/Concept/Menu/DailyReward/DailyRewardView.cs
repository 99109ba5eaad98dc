/*
 * Renders the daily reward popup. For each day it takes reward widgets and a day widget from the
 * pool, wraps the day widgets across row containers and marks the current day. It also switches
 * between the timer, the accept button and the internet error panels, and forwards the accept
 * button to the controller. Every pooled instance is recorded in two lists, so Clear, which the
 * controller calls before each refill and Close also calls, can return them all. Opening hides the
 * ad banner.
 */
using System.Collections.Generic;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global.Ads;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.DailyReward
{
    /// <summary>
    /// Control Daily Reward UI
    /// </summary>
    public class DailyRewardView : BaseView, IDailyRewardView
    {
        /// <summary>
        /// Used only as the initial capacity of each day's reward list; the row wrapping compares
        /// against the literal 4.
        /// </summary>
        private const int MaxRewardsInRow = 4;
        public DayRewardUIItem DayRewardUIItemPrefab;

        public RewardUIInfo RewardUIInfoPrefab;

        public Text TimerText;

        public GameObject TimerPanel;

        public GameObject AcceptButtonPanel;

        /// <summary>
        /// Row containers indexed by the running row number, so the list needs enough entries for
        /// every wrap the layout produces.
        /// </summary>
        public List<RectTransform> Rows;

        public GameObject NoInternetErrorPanel;

        [Inject]
        private IDailyRewardUIController dailyRewardController;

        [Inject]
        private IPoolManager poolManager;

        [Inject]
        private IAdsManager adsManager;

        private List<RewardUIInfo> fullRewardUIInfoList = new List<RewardUIInfo>();

        private List<DayRewardUIItem> fullDayRewardUIInfoList = new List<DayRewardUIItem>();

        public override IUIController GetCurrrentController()
        {
            return dailyRewardController;
        }

        public override ViewType GetViewType()
        {
            return ViewType.PopUp;
        }

        /// <summary>
        /// Counts rewards per row and moves a day to the next row when its rewards would push the
        /// total past 4. For example, days with 1, 2 and 2 rewards give running totals of 1, 3 and
        /// 5, so the third day starts row 1 with a count of 2. isLastRewardAccepted starts true, so
        /// with accepted flags T, T, F, F the third day (index 2) is drawn as current, and with
        /// none accepted the first day is.
        /// </summary>
        public void SetRewards(List<DayRewardInfo> rewardByDayList)
        {
            var currentRow = 0;
            var currentElementCount = 0;
            var isLastRewardAccepted = true;

            //按天显示奖励的组件
            for (int dayIndex = 0; dayIndex < rewardByDayList.Count; dayIndex++)
            {
                currentElementCount += rewardByDayList[dayIndex].Rewards.Count;
                //溢出则换行
                if (currentElementCount > 4)
                {
                    currentRow++;
                    currentElementCount = rewardByDayList[dayIndex].Rewards.Count;
                }
                List<RewardUIInfo> rewardInfoInstancesList = new List<RewardUIInfo>(MaxRewardsInRow);
                    
                //不同奖励的组件
                for (int rewardIndex = 0; rewardIndex < rewardByDayList[dayIndex].Rewards.Count; rewardIndex++)
                {
                    var rewardInstance = poolManager.GetFromPool<RewardUIInfo>(RewardUIInfoPrefab);
                    rewardInstance.SetReward(rewardByDayList[dayIndex].Rewards[rewardIndex]);

                    rewardInfoInstancesList.Add(rewardInstance);
                    fullRewardUIInfoList.Add(rewardInstance);
                }
                var rewardUiItem = poolManager.GetFromPool<DayRewardUIItem>(DayRewardUIItemPrefab);
                // Days are numbered from 1 for display.
                rewardUiItem.SetItem(rewardInfoInstancesList, rewardByDayList[dayIndex].IsAccepted, dayIndex+1,
                                      isLastRewardAccepted && (!rewardByDayList[dayIndex].IsAccepted));
                // SetParent keeps world transforms by default, so local scale and position are
                // reset after reparenting.
                rewardUiItem.transform.SetParent(Rows[currentRow]);
                rewardUiItem.transform.localScale = Vector3.one;
                rewardUiItem.transform.localPosition = Vector3.zero;

                fullDayRewardUIInfoList.Add(rewardUiItem);
                isLastRewardAccepted = rewardByDayList[dayIndex].IsAccepted;
            }
        }

        public override void Open()
        {
            base.Open();
            adsManager.ToggleBanner(false);
        }

        /// <summary>
        /// Pooled widgets are returned before the base close runs.
        /// </summary>
        public override void Close()
        {
            Clear();
            base.Close();
        }

        public void SetInternetError()
        {
            TimerPanel.SetActive(false);
            AcceptButtonPanel.SetActive(false);
            NoInternetErrorPanel.SetActive(true);
        }

        /// <summary>
        /// Also hides the error panel, so a later successful Init shows the normal timer or button
        /// state.
        /// </summary>
        public void Clear()
        {
            fullRewardUIInfoList.ForEach(item => poolManager.ReturnToPool(item));
            fullDayRewardUIInfoList.ForEach(item => poolManager.ReturnToPool(item));
            fullRewardUIInfoList.Clear();
            fullDayRewardUIInfoList.Clear();
            NoInternetErrorPanel.SetActive(false);
        }

        /// <summary>
        /// Exactly one of the timer panel and the accept button panel is active.
        /// </summary>
        public void SetRewardAvailable(bool isAvailable)
        {
            TimerPanel.SetActive(!isAvailable);
            AcceptButtonPanel.SetActive(isAvailable);
        }

        public void SetTimer(string timerText)
        {
            TimerText.text = timerText;
        }

        /// <summary>
        /// Handler for the accept button; the controller decides whether a claim is allowed.
        /// </summary>
        public void GetRewardButtonPressed()
        {
            dailyRewardController.GetRewardButtonPressed();
        }

    }
}
