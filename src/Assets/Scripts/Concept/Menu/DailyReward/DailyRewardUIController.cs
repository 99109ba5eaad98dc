/*
 * Drives the daily reward popup. After dependency resolution it loads the saved week index, day
 * index and last-claim time. Each time the popup opens it rebuilds the current week's reward list
 * in the view and computes the seconds left until the next claim. A claim first checks the
 * countdown and reads the clock. It then grants the day's goods, advances the day (switching to a
 * random new week after the seventh day) and saves the state. While the popup is open, FixedUpdate
 * counts down and pushes availability and the formatted timer to the view. Any failure reading the
 * time shows the internet error instead.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Menu.Reward;
using Brarorix.Injectro.Core;
using Brarorix.Concept.Global;

namespace Brarorix.Concept.Menu.DailyReward
{
    [Singleton]
    [PostResolveDependency(typeof(IPreferenceManager))]
    public class DailyRewardUIController : BaseUIController, IDailyRewardUIController, IPostResolved
    {
        /// <summary>
        /// Preference keys under which the week index, the day index and the last-claim time are
        /// stored.
        /// </summary>
        private static readonly DailyRewardKeysContainer KeysContainer = Global.KeysContainer.DailyRewardKeys;
        /// <summary>
        /// Holds FirstWeek, used while currentWeekIndex is -1, and WeekList, which is indexed by
        /// currentWeekIndex otherwise.
        /// </summary>
        public DailyRewardDatabase DailyRewardDB;

        [Inject]
        private IGoodsManager goodsManager;

        [Inject]
        private IDailyRewardView dailyRewardView;

        [Inject]
        private ITimeManager timeManager;

        [Inject]
        private IPreferenceManager preferenceManager;

        [Inject]
        private IRewardView rewardView;

        [Inject]
        private IItemManager itemManager;

        [Inject]
        private IWeaponManager weaponManager;

        /// <summary>
        /// Seconds until the next claim; zero or less means a claim is allowed. For example, a
        /// claim 20 hours ago gives 86400 - 72000 = 14400 seconds, shown as 04:00:00.
        /// </summary>
        private float nextRewardTimer;
        /// <summary>
        /// -1 selects DailyRewardDB.FirstWeek; any other value indexes DailyRewardDB.WeekList.
        /// </summary>
        private int currentWeekIndex;
        /// <summary>
        /// Day within the current week, 0 to 6; days below it are shown as accepted and its rewards
        /// are the ones granted next.
        /// </summary>
        private int currentDayIndex;
        private DateTime lastRewardDateTime;
        private DateTime currentDateTime;
        private SlowUpdateProc timerUpdateProc;
        private Week currentWeek;
        private const float SecondsInDay = 1f * 60 * 60 * 24;

        /// <summary>
        /// The defaults (-1, 0 and DateTime.MinValue) start a new player on the first week, day 0,
        /// with a last claim so old that the countdown is hugely negative and the first reward is
        /// available at once. FixedUpdate depends on timerUpdateProc, which is created here.
        /// </summary>
        public void PostResolved()
        {
            currentWeekIndex = preferenceManager.LoadValue(KeysContainer.CurrentWeekIndexKey, -1);
            currentDayIndex = preferenceManager.LoadValue(KeysContainer.CurrentDayIndexKey, 0);
            lastRewardDateTime = preferenceManager.LoadValue(KeysContainer.LastRewardDateTimeKey, DateTime.MinValue);

            timerUpdateProc = new SlowUpdateProc(TimerUpdate, 1);
        }

        public override void OnOpen()
        {
            base.OnOpen();
            Init();
        }

        public void GetRewardButtonPressed()
        {
            // Ignores presses while the countdown is still running or the popup is closed; for
            // example, with nextRewardTimer at 3600 nothing happens.
            if (nextRewardTimer > 0 || !IsOpened)
                return;

            // The time is read before anything is granted, so a failing time source leaves rewards
            // and saved state untouched and only shows the error.
            try
            {
                lastRewardDateTime = timeManager.GetCurrentDateTime();
            }
            catch (Exception e)
            {
                SetTimeNotSynchronized();
                return;
            }

            // Rewards are granted for the day index before it is incremented, so the day just
            // claimed is the one paid out.
            GiveRewardsToPlayer();
            currentDayIndex++;

            // Passing the seventh day (index 6) starts a new week; StartNewRandomWeek saves both
            // indices itself, so only the other branch saves the day index here.
            if (currentDayIndex > 6)
                StartNewRandomWeek();
            else
                preferenceManager.SaveValue(KeysContainer.CurrentDayIndexKey, currentDayIndex);

            // Init recomputes the countdown from the new claim time, which makes it roughly
            // SecondsInDay, so a second press in the same session is rejected.
            Init();
            preferenceManager.SaveValue(KeysContainer.LastRewardDateTimeKey, lastRewardDateTime);
        }

        /// <summary>
        /// Opens the reward popup with amounts keyed by GoodType, so one day's list must not hold
        /// the same GoodType twice, since ToDictionary throws on duplicate keys. The goods manager
        /// then receives one call per reward.
        /// </summary>
        private void GiveRewardsToPlayer()
        {
            var rewards = currentWeek.DayList[currentDayIndex].Rewards;
            var dictRewards = rewards.ToDictionary(item => item.GoodType, item => item.Count);
            rewardView.OpenWithRewards(dictRewards);

            for (int i = 0; i < rewards.Count; i++)
            {
                var count = 0;
                switch (rewards[i].GoodType)
                {
                    // For upgrades and weapons, the reward's Id is passed in the count argument
                    // instead of its Count.
                    case GoodsType.BoughtUpgrades:
                    case GoodsType.BoughtWeapons:
                        count = rewards[i].Id;
                        break;
                    case GoodsType.Money:
                    case GoodsType.Crystalls:
                    case GoodsType.HealthPacks:
                    case GoodsType.BronzeCrate:
                    case GoodsType.SilverCrate:
                    case GoodsType.GoldCrate:
                    case GoodsType.AmmoBag:
                    case GoodsType.Grenades:
                    case GoodsType.SmallBattery:
                    case GoodsType.BigBattery:
                    case GoodsType.Adrenalin:
                    case GoodsType.QuadDamage:
                        count = rewards[i].Count;
                        break;                   
                }
                // A GoodType not listed in the switch is passed with a count of 0.
                goodsManager.GiveUniversalReward(rewards[i].GoodType, count);
            }
        }

        /// <summary>
        /// The week's rewards are shown before the clock is read, so the list appears even when the
        /// time fails; in that case nextRewardTimer keeps its previous value. For example, a last
        /// claim at 10:00 and a current time of 16:00 give 86400 - 21600 = 64800 seconds.
        /// </summary>
        private void Init()
        {
            currentWeek = currentWeekIndex != -1 ? DailyRewardDB.WeekList[currentWeekIndex] : DailyRewardDB.FirstWeek;

            SetRewards();

            try
            {
                currentDateTime = timeManager.GetCurrentDateTime();
            }
            catch (Exception e)
            {
                SetTimeNotSynchronized();
                return;
            }

            Debug.Log("====> DailyRewardUIController.Init   " + SecondsInDay);
            nextRewardTimer = (float)(SecondsInDay - (currentDateTime - lastRewardDateTime).TotalSeconds);
        }

        private void SetTimeNotSynchronized()
        {
            dailyRewardView.SetInternetError();
        }

        /// <summary>
        /// The view is cleared first, so reopening does not stack pooled widgets. With
        /// currentDayIndex 3, days 0 to 2 are marked accepted.
        /// </summary>
        private void SetRewards()
        {
            dailyRewardView.Clear();
            
            var rewardByDayList = new List<DayRewardInfo>();
            for (int i = 0; i < currentWeek.DayList.Count; i++)
            {
                var isAccepted = i < currentDayIndex;
                rewardByDayList.Add(new DayRewardInfo
                {
                    IsAccepted = isAccepted,
                    Rewards = currentWeek.DayList[i].Rewards.ConvertAll(ConvertRewardInfo)
                });
            }

            dailyRewardView.SetRewards(rewardByDayList);
        }

        /// <summary>
        /// A weapon shows a count of 1 and the sprite of that weapon Id at maximum upgrades. Every
        /// other type, upgrades included, shows its Count with the icon from the item config.
        /// </summary>
        RewardInfo ConvertRewardInfo(SingleReward reward)
        {
            var result = new RewardInfo
            {
                Count = reward.GoodType == GoodsType.BoughtWeapons ? 1 : reward.Count,
                Image = reward.GoodType == GoodsType.BoughtWeapons
                    ? weaponManager.GetWeaponWithMaxUpgrades(reward.Id).Sprite
                    : itemManager.GetItemConfig(reward.GoodType).Icon
            };

            return result;
        }

        /// <summary>
        /// Orders the weeks by random keys and takes the first whose index differs from the current
        /// one. For example, with three weeks and the current index 1, either 0 or 2 is picked.
        /// Coming from FirstWeek (-1), every week is eligible. With a single week, index 0 is used.
        /// </summary>
        private void StartNewRandomWeek()
        {
            currentDayIndex = 0;
            if (DailyRewardDB.WeekList.Count > 1)
            {
                currentWeekIndex = DailyRewardDB.WeekList.IndexOf(DailyRewardDB.WeekList
                    .Where(item => DailyRewardDB.WeekList.IndexOf(item) != currentWeekIndex)
                    .OrderBy(i => UnityEngine.Random.Range(0f, float.MaxValue)).First());
            }
            else
            { 
                currentWeekIndex = 0;
            }

            if (currentWeekIndex == -1)
                Debug.LogError("Error while getting new random week");

            preferenceManager.SaveValue(KeysContainer.CurrentWeekIndexKey, currentWeekIndex);
            preferenceManager.SaveValue(KeysContainer.CurrentDayIndexKey, currentDayIndex);

            currentWeek = DailyRewardDB.WeekList[currentWeekIndex];
        }

        /// <summary>
        /// TimeSpan.FromSeconds(64800) formats as 18:00:00; only the hour, minute and second
        /// components are printed.
        /// </summary>
        private void TimerUpdate()
        {
            dailyRewardView.SetRewardAvailable(nextRewardTimer <= 0);
            var timeSpan = TimeSpan.FromSeconds(nextRewardTimer);
            dailyRewardView.SetTimer(string.Format("{0:00}:{1:00}:{2:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds));
        }

        /// <summary>
        /// The countdown only decreases while the popup is open; time spent closed is still counted
        /// because Init recomputes the countdown from the clock on every open.
        /// </summary>
        void FixedUpdate()
        {
            if (!IsOpened)
                return;
            
            nextRewardTimer -= Time.fixedDeltaTime;

            timerUpdateProc.ProceedOnFixedUpdate();

        }

    }
}
