/*
 * Runs the home menu screen. It lays out pooled news pins and shows one news entry at a time.
 * Horizontal swipes on the news scroll become left or right switch requests to the injected
 * controller, and button clicks open other menu views. SetNewsCount must run before SetNews,
 * because SetNews indexes into the pin list that SetNewsCount builds. Close hands every pin back
 * to the pool and clears the selection, so the next opening starts with no pins.
 */
using System.Collections.Generic;

namespace Brarorix.Concept.Menu.Home
{
    using Common.BaseUIClasses;
    using Global.IAPManager;
    using Options;
    using Common.Pool;
    using UnityEngine;
    using UnityEngine.UI;
    using Brarorix.Concept.Menu.DailyReward;
    using Brarorix.Concept.Menu.IAP;
    using Injectro.Core;
    using Loadout;

    public class HomeView : BaseView, IHomeView
    {
        public Image NewTrophiesImage;
        public ScrollRect NewsScrollRect;
        public Image NewsImage;
        public Text NewsHeader;
        public Text NewsDescription;

        public RectTransform PinsPlace;
        public NewsPinItem PinItemPrefab;

        private const string VkontakteURL = "";
        private const string FacebookURL = "";
        private const string FeedbackEmail = "";

        /// <summary>
        /// Half-width, in anchored-position units, of the dead zone around zero: content released
        /// anywhere from -50 to 50 counts as no swipe.
        /// </summary>
        private const int MinScrollValueForSwitch = 50;
        /// <summary>
        /// Distance the content is pushed to after a swipe, on the side opposite the swipe; the
        /// right-swipe branch uses a literal -1000 of the same size.
        /// </summary>
        private const int ScrollContentOutboardValue = 1000;

        /// <summary>
        /// Seconds that must pass after a switch before another release can switch again.
        /// </summary>
        private const float TimeBetweenNewsChange = 0.5f;

        [Inject]
        private IHomeUIController controller;

        [Inject]
        private IOptionsView optionsView;

        [Inject]
        private ILoadoutView loadoutView;

        [Inject]
        private IPoolManager poolManager;

        [Inject]
        private IDailyRewardView dailyRewardView;

        [Inject]
        private IIAPView iiapView;

        private float lastChangeNewsTime;

        private readonly List<NewsPinItem> pinItems = new List<NewsPinItem>();
        /// <summary>
        /// -1 means no pin is selected, which lets SetNews skip deselecting on the first call after
        /// SetNewsCount or Close.
        /// </summary>
        private int lastSelectedPinIndex = -1;

        public override void Close()
        {
            NewTrophiesImage.gameObject.SetActive(false);
            DeInitPins();
            base.Close();
        }

        public override IUIController GetCurrrentController()
        {
            return controller;
        }

        public override ViewType GetViewType()
        {
            return ViewType.Content;
        }

        /// <summary>
        /// Appends count pins without clearing the list, so two calls without a Close in between
        /// leave twice as many pins. Scale and position are reset after reparenting so each pin
        /// sits at the layout origin at unit scale.
        /// </summary>
        public void SetNewsCount(int count)
        {
            for (int i = 0; i < count; i++)
            {
                var pinItem = poolManager.GetFromPool<NewsPinItem>(PinItemPrefab);
                pinItem.transform.SetParent(PinsPlace);
                pinItem.transform.localScale = Vector3.one;
                pinItem.transform.localPosition = Vector3.zero;
                pinItem.SetSelected(false);
                pinItems.Add(pinItem);
            }
        }

        /// <summary>
        /// newsIndex must be below the number of pins created by SetNewsCount, or the list indexer
        /// throws. The previous pin is turned off before the new one is turned on, so only one pin
        /// shows as selected.
        /// </summary>
        public void SetNews(Sprite image, string header, string description, int newsIndex)
        {
            Debug.Log("====> HomeView.SetNews");
            if (lastSelectedPinIndex != -1)
            {
                pinItems[lastSelectedPinIndex].SetSelected(false);
            }

            NewsImage.sprite = image;
            NewsHeader.text = header;
            NewsDescription.text = description;

            lastSelectedPinIndex = newsIndex;
            pinItems[newsIndex].SetSelected(true);
        }

        public void ActivateNewTrophiesImage()
        {
            NewTrophiesImage.gameObject.SetActive(true);
        }

        /// <summary>
        /// Example: released at x = 120 gives a right switch, content jumps to x = -1000, and the
        /// controller gets NewsSwitched(true). At x = -80 the content goes to 1000 and the
        /// controller gets false. At x = 30 nothing happens, and so does any release within 0.5 s
        /// of the last switch.
        /// </summary>
        public void NewsScrollPointerUp()
        {
            if (Time.time - lastChangeNewsTime <= TimeBetweenNewsChange) return;
            if (NewsScrollRect.content.anchoredPosition.x >= -MinScrollValueForSwitch &&
                NewsScrollRect.content.anchoredPosition.x <= MinScrollValueForSwitch) return;

            var swtichToRight = NewsScrollRect.content.anchoredPosition.x > MinScrollValueForSwitch;
            var newXValue = !swtichToRight ? ScrollContentOutboardValue : -1000;
            var newYValue = NewsScrollRect.content.anchoredPosition.y;
            NewsScrollRect.content.anchoredPosition = new Vector2(newXValue, newYValue);

            controller.NewsSwitched(swtichToRight);

            lastChangeNewsTime = Time.time;
        }

        public void PackagesClick()
        {
            iiapView.Open(IAPViewTab.Packages);
        }

        public void TrophiesClick()
        {
        }

        public void OptionsClick()
        {
            optionsView.Open();
        }

        public void PlayClick()
        {
            loadoutView.Open();
        }

        public void DailyRewardClick()
        {
            dailyRewardView.Open();
        }

        public void FeedbackClick()
        {
        }

        public void VkontakteClick()
        {
        }

        public void FacebookClick()
        {
        }

        /// <summary>
        /// Returns every pin to the pool and resets the selection index, so SetNews cannot touch an
        /// item that went back to the pool.
        /// </summary>
        private void DeInitPins()
        {
            for (int i = 0; i < pinItems.Count; i++)
            {
                var pinItem = pinItems[i];

                poolManager.ReturnToPool(pinItem);
            }
            pinItems.Clear();

            lastSelectedPinIndex = -1;
        }
    }
}
