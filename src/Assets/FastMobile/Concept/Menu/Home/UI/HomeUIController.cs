/*
 * Once its dependencies are resolved, closes the loading screen and sends retention analytics
 * based on whole days since the first recorded open. It then opens either the home view or the
 * missions view, starts menu music and shows the daily reward when one is available. On open it
 * shows the first news entry, and the player can cycle through the News array. Each entry's header
 * and description are translated before they go to the view.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Analytics;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Global.Loading;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Concept.Menu.DailyReward;
using Brarorix.Concept.Menu.Missions;
using Brarorix.Injectro.Core;
using System;
using UnityEngine;

namespace Brarorix.Concept.Menu.Home
{
    [Singleton]
    [PostResolveDependency(typeof(IMissionsManager), typeof(IAnalyticsManager))]
    public class HomeUIController : BaseUIController, IHomeUIController, IPostResolved
    {
        public HomeNews[] News;

        [Inject]
        private IHomeView view;

        [Inject]
        private ILocalizationManager localizationManager;

        [Inject]
        private IMissionsView missionsView;

        [Inject]
        private IInfoStashManager infoStashManager;

        [Inject]
        private ILoadingView loadingView;

        [Inject]
        private ISoundManager soundManager;

        [Inject]
        private IDailyRewardManager dailyRewardManager;

        [Inject]
        private IDailyRewardView dailyRewardView;

        [Inject]
        private ITimeManager timeManager;

        [Inject]
        private IPreferenceManager preferenceManager;

        [Inject]
        private IAnalyticsManager analyticsManager;

        /// <summary>
        /// Index of the news entry on screen, kept between 0 and News.Length - 1.
        /// </summary>
        private int lastNewsIndex;

        private DateTime firstOpenDateTime;

        public void PostResolved()
        {
            loadingView.Close();

            // LoadValue receives the current time as its default, so with no stored value the
            // difference below is zero days.
            firstOpenDateTime = preferenceManager.LoadValue("FirstOpenDateTime", timeManager.GetCurrentDateTime());

            // TimeSpan.Days counts whole days and drops the rest, so 1 day 23 hours gives 1.
            int daysOfReturn = (timeManager.GetCurrentDateTime() - firstOpenDateTime).Days;

            // Any gap of more than one day also sends this event: day 7 sends it together with
            // RetentionDay7, while days 2 to 6 send only this one.
            if (daysOfReturn > 1)
            {
                analyticsManager.SendEventReliable(AnalyticsEventType.RetentionUserReturn);
            }

            switch (daysOfReturn)
            {
                case 0:
                    analyticsManager.SendEventReliable(AnalyticsEventType.RetentionDay0);
                    break;
                case 1:
                    analyticsManager.SendEventReliable(AnalyticsEventType.RetentionDay1);
                    break;
                case 7:
                    analyticsManager.SendEventReliable(AnalyticsEventType.RetentionDay7);
                    break;
                case 30:
                    analyticsManager.SendEventReliable(AnalyticsEventType.RetentionDay30);
                    break;
            }

            // A line ID of -1 opens the home view; any other value opens the missions view.
            if (infoStashManager.GetLineID() == -1)
                view.Open();
            else
                missionsView.Open();

            soundManager.Play("Music/MenuMusic", 1);

            if (dailyRewardManager.RewardAvalible())
                dailyRewardView.Open();
        }

        public override void OnOpen()
        {
            base.OnOpen();
            // News needs at least one entry, since SelectNews(0) indexes it directly.
            view.SetNewsCount(News.Length);

            SelectNews(0);
        }

        public void NewsSwitched(bool toRight)
        {
            // Right steps the index back and left steps it forward. Adding News.Length before the
            // modulo keeps the result non-negative: with 3 entries, right from 0 gives (0 - 1 + 3)
            // % 3 = 2, and left from 2 gives 6 % 3 = 0.
            int i = toRight ? -1 : 1;

            lastNewsIndex += i + News.Length;

            lastNewsIndex %= News.Length;

            SelectNews(lastNewsIndex);
        }

        private void SelectNews(int newsIndex)
        {
            HomeNews homeNews = News[newsIndex];

            // Header and Description are passed to Translate as keys.
            string newsHeader = localizationManager.Translate(homeNews.Header);
            string newsDescription = localizationManager.Translate(homeNews.Description);

            view.SetNews(homeNews.Image, newsHeader, newsDescription, newsIndex);
            lastNewsIndex = newsIndex;
        }
    }

    [Serializable]
    public class HomeNews
    {
        public string Header;
        public string Description;
        public Sprite Image;
    }
}
