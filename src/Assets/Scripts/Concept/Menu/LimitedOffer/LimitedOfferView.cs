/*
 * Popup that offers a single in-app purchase bundle. In PostResolved it registers
 * OnMissionComplite with the IAP manager. When that callback fires it takes the first newly
 * available bundle, opens with that bundle's icon and price, and removes the bundle from the
 * manager's new list. While the popup is open, a slow update shows the time left until the bundle
 * expires and closes the popup once that time runs out. Accept starts a purchase. A successful
 * purchase opens the reward view, and the popup closes whether or not the purchase succeeded.
 */
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.IAPManager;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Concept.Menu.Reward;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.LimitedOffer
{
    public class LimitedOfferView : BaseView, ILimitedOfferView
    {
        [SerializeField] private Image packIcon;
        [SerializeField] private Text packPriceText;
        [SerializeField] private Text timerText;

        [Inject] private IPoolManager poolManager;
        [Inject] private ITimeManager timeManager;
        [Inject] private IGoodsManager goodsManager;
        [Inject] private IIAPManager iAPManager;
        [Inject] private IRewardView rewardView;

        private List<IAPInfo> newAvailableBundles;
        /// <summary>
        /// Set only in OnMissionComplite; AcceptButtonClick and UpdateTimer read it.
        /// </summary>
        private IAPInfo currentBundle;

        private SlowUpdateProc slowUpdate;
        /// <summary>
        /// Interval handed to SlowUpdateProc for calling UpdateTimer.
        /// </summary>
        private const float SlowUpdateTime = 0.5f;
        private int secondsLeft;

        public override IUIController GetCurrrentController()
        {
            return null;
        }

        public override ViewType GetViewType()
        {
            return ViewType.PopUp;
        }

        public void AcceptButtonClick()
        {
            iAPManager.Buy(currentBundle.Id, OnBuyResult);
        }

        public void DeclineButtonClick()
        {
            Close();
        }

        public override void PostResolved()
        {
            base.PostResolved();
            iAPManager.SetMissionCompliteAction(OnMissionComplite);
        }

        private void Awake()
        {
            slowUpdate = new SlowUpdateProc(UpdateTimer, SlowUpdateTime);
        }

        private void Update()
        {
            // Runs every frame; SlowUpdateProc decides when UpdateTimer is actually called.
            slowUpdate.ProceedOnFixedUpdate();
        }

        private void OpenForCurrentBundle()
        {
            Open();
            UpdatePackIcon(currentBundle.ContentSprite);
            UpdatePrice(currentBundle.Price);
        }

        private void UpdatePackIcon(Sprite icon)
        {
            packIcon.sprite = icon;
        }

        private void UpdatePrice(string price)
        {
            packPriceText.text = price;
        }

        private void UpdateTimer()
        {
            // Skipping the update while closed keeps it from reading currentBundle before any
            // offer has been shown.
            if (!IsOpened) return;
            // A TimeSpan tick is 100 ns, so dividing by 10,000,000 gives whole seconds; for
            // example 3725 s displays as 01:02:05.
            secondsLeft = (int) ((currentBundle.ExpireTime - timeManager.GetCurrentDateTime()).Ticks / 10000000);
            if (secondsLeft <= 0) Close();
            timerText.text = string.Format("{0:00}:{1:00}:{2:00}", secondsLeft / 3600, (secondsLeft % 3600) / 60,
                (secondsLeft % 3600) % 60);
        }

        private void OnBuyResult(IAPResultEvent e)
        {
            if (!e.Success)
            {
                Close();
                return;
            }

            // Reward types become dictionary keys, so each type can appear only once; ToDictionary
            // throws on a duplicate key.
            rewardView.OpenWithRewards(e.RewardList.ToDictionary(i => i.RewardType, i => i.RewardCountOrId));
            Close();
        }

        private void OnMissionComplite()
        {
            newAvailableBundles = iAPManager.GetNewAvailableRewards();
            if (newAvailableBundles != null && newAvailableBundles.Count > 0)
            {
                // Only the first new bundle is offered for each notification.
                currentBundle = newAvailableBundles[0];
                OpenForCurrentBundle();
                iAPManager.RemoveRewardFromNewList(currentBundle);
            }
        }
    }
}
