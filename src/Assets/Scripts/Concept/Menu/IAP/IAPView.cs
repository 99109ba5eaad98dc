/*
 * Drives the in-app purchase pop-up: a footer of credits, gems and packages tab buttons, plus two
 * RewardAdsItem entries that hand out rewards for watching ads. Tab clicks and Open are forwarded
 * to the injected IIAPUIController. The controller drives the view back through SetAdsItem,
 * SetAdsTimer, SetAdsReady and SetSelectedTab, each of which switches on the tab. The ads setters
 * ignore Packages, and every setter throws on an unknown tab value. Pooled IAPItem entries are
 * tracked in a dictionary keyed by IAP id, and Clear hands them back to the pool manager.
 * RewardAdsItem stores one tab and callback and replays them when clicked.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global.Analytics;
using Brarorix.Concept.Global.IAPManager;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Global.Sound;
using Brarorix.Injectro.Core;
using UnityEngine.UI;
using UnityEngine;

namespace Brarorix.Concept.Menu.IAP
{
    public class IAPView : BaseView, IIAPView
    {
        [SerializeField]
        private RectTransform InAppItemsPlace;
        [SerializeField]
        private IAPItem iapItemPrefab;
        [SerializeField]
        private ScrollRect scrollRect;
        [SerializeField]
        private Color GreenSpecialOfferBgColor;
        [SerializeField]
        private Color BlueSpecialOfferBgColor;
        [SerializeField]
        private Color YellowSpecialOfferBgColor;
        /// <summary>
        /// Tab button images. SetSelectedTab gives exactly one of them SelectedButtonSprite and the
        /// other two DeselectedButtonSprite.
        /// </summary>
        [SerializeField]
        private Image CreditsButtonImage;
        [SerializeField]
        private Image GemsButtonImage;
        [SerializeField]
        private Image PackagesButtonImage;
        [SerializeField]
        private Sprite SelectedButtonSprite;
        [SerializeField]
        private Sprite DeselectedButtonSprite;
        /// <summary>
        /// Ad reward entries, one for each currency tab. Packages has none, so the ads setters
        /// accept that tab but do nothing with it.
        /// </summary>
        [SerializeField]
        private RewardAdsItem GemsAdsItem;
        [SerializeField]
        private RewardAdsItem CreditsAdsItem;

        [Inject]
        private IIAPUIController iapUIController;
        [Inject]
        private IPoolManager poolManager;
        [Inject]
        private ILocalizationManager localizationManager;
        [Inject]
        private IAnalyticsManager analyticsManager;

        /// <summary>
        /// Live item entries keyed by IAP id. SetTimer reads entries through the indexer, so an id
        /// that is not present throws KeyNotFoundException. Clear returns every entry to the pool
        /// and then empties the dictionary.
        /// </summary>
        private readonly IDictionary<string, IAPItem> curIAPDictionary = new Dictionary<string, IAPItem>();

        public override IUIController GetCurrrentController()
        {
            return iapUIController;
        }

        public override ViewType GetViewType()
        {
            return ViewType.PopUp;
        }

        /// <summary>
        /// Returns pooled entries and hides both ad entries before the base class closes the view.
        /// </summary>
        public override void Close()
        {
            Clear();

            base.Close();
        }
        
        /// <summary>
        /// Opens the base view first, then asks the controller to switch content for the tab, marks
        /// the tab button and sends the InAppOpen analytics event. An enum value outside the three
        /// tabs throws before the tab is marked or the event is sent.
        /// </summary>
        public void Open(IAPViewTab tab)
        {
            base.Open();
            switch (tab)
            {
                case IAPViewTab.Packages:
                    Debug.Log("====> IAPView.Open   这里也修改了  PackagesButtonClicked");
                    iapUIController.GemsButtonClicked();
                    break;
                case IAPViewTab.Gems:
                    iapUIController.GemsButtonClicked();
                    break;
                case IAPViewTab.Credits:
                    iapUIController.CreditsButtonClicked();
                    break;
                default:
                    throw new ArgumentOutOfRangeException("tab", tab, null);
            }

            SetSelectedTab(tab);
            analyticsManager.SendEventReliable(AnalyticsEventType.InAppOpen);
            
            Debug.Log("====> 这里屏蔽的是钻石金币商城页面的套餐按钮");
            // The footer button is looked up by its hierarchy path and deactivated on every open,
            // so this path must match the prefab's layout.
            gameObject.transform.FindChild("Panel/Footer/PackagesButton").gameObject.active = false;
        }

        /// <summary>
        /// Registers callback for ads reward.
        /// </summary>
        /// <param name="vewTab">Desired iap view tab</param>
        /// <param name="onClick">Callback</param>
        public void SetAdsItem(IAPViewTab vewTab, Action<IAPViewTab, List<IAPReward>> onClick)
        {
            // Only the credits and gems entries take the callback. A later call for the same tab
            // replaces the earlier registration.
            switch (vewTab)
            {
                case IAPViewTab.Credits:
                    CreditsAdsItem.RegisterRewardAds(vewTab, onClick);
                    break;
                case IAPViewTab.Gems:
                    GemsAdsItem.RegisterRewardAds(vewTab, onClick);
                    break;
                case IAPViewTab.Packages:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("vewTab", vewTab, null);
            }
        }

        /// <summary>
        /// Passes the remaining time on to the ad entry of the tab. For Packages this is a no-op.
        /// </summary>
        public void SetAdsTimer(IAPViewTab vewTab, TimeSpan time)
        {
            switch (vewTab)
            {
                case IAPViewTab.Credits:
                    CreditsAdsItem.SetTimer(time);
                    break;
                case IAPViewTab.Gems:
                    GemsAdsItem.SetTimer(time);
                    break;
                case IAPViewTab.Packages:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("vewTab", vewTab, null);
            }
        }

        public void SetIAPs(IList<IAPInfo> inappList)
        {
            Clear();
        }

        /// <summary>
        /// The id must already be a key in curIAPDictionary, or the lookup throws.
        /// </summary>
        public void SetTimer(string id, TimeSpan time)
        {
            curIAPDictionary[id].SetTimer(time);
        }

        public void SetAdsReady(IAPViewTab viewTab, bool isReady)
        {
            Debug.Log("====> 这个地方是设置 金币页面 免费领取按钮是否显示的   以及 钻石页面的免费领取");
            // Forwards readiness to the ad entry of the tab. Packages has no entry and is skipped.
            switch (viewTab)
            {
                case IAPViewTab.Credits:
                    CreditsAdsItem.SetActiveState(isReady);
                    break;
                case IAPViewTab.Gems:
                    GemsAdsItem.SetActiveState(isReady);
                    break;
                case IAPViewTab.Packages:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("viewTab", viewTab, null);
            }
        }

        /// <summary>
        /// Besides swapping the button sprites, this leaves only the selected currency tab's ad
        /// entry active: Credits shows CreditsAdsItem, Gems shows GemsAdsItem, and Packages hides
        /// both. It re-enables an entry that Clear switched off.
        /// </summary>
        public void SetSelectedTab(IAPViewTab vewTab)
        {
            switch (vewTab)
            {
                case IAPViewTab.Credits:
                    CreditsButtonImage.sprite = SelectedButtonSprite;
                    GemsButtonImage.sprite = DeselectedButtonSprite;
                    PackagesButtonImage.sprite = DeselectedButtonSprite;
                    CreditsAdsItem.gameObject.SetActive(true);
                    GemsAdsItem.gameObject.SetActive(false);
                    break;
                case IAPViewTab.Gems:
                    CreditsButtonImage.sprite = DeselectedButtonSprite;
                    GemsButtonImage.sprite = SelectedButtonSprite;
                    PackagesButtonImage.sprite = DeselectedButtonSprite;
                    CreditsAdsItem.gameObject.SetActive(false);
                    GemsAdsItem.gameObject.SetActive(true);
                    break;
                case IAPViewTab.Packages:
                    CreditsButtonImage.sprite = DeselectedButtonSprite;
                    GemsButtonImage.sprite = DeselectedButtonSprite;
                    PackagesButtonImage.sprite = SelectedButtonSprite;
                    CreditsAdsItem.gameObject.SetActive(false);
                    GemsAdsItem.gameObject.SetActive(false);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("vewTab", vewTab, null);
            }
        }

        /// <summary>
        /// The footer handlers only log and forward the click to the controller. They do not change
        /// the selected tab themselves.
        /// </summary>
        public void CreditsButtonClicked()
        {
            Debug.Log("====> IAPView.CreditsButtonClicked==" + name);
            iapUIController.CreditsButtonClicked();
        }

        public void GemsButtonClicked()
        {
            Debug.Log("====> IAPView.GemsButtonClicked==" + name);
            iapUIController.GemsButtonClicked();
        }

        public void PackagesButtonClicked()
        {
            Debug.Log("====> IAPView.PackagesButtonClicked==  原本是 PackagesButtonClicked    " + name);
            iapUIController.GemsButtonClicked();
        }

        /// <summary>
        /// Every tracked item goes back to the pool before the dictionary is emptied, so the next
        /// Clear cannot return the same object twice. Both ad entries stay hidden until
        /// SetSelectedTab turns one back on.
        /// </summary>
        private void Clear()
        {
            foreach (var iapItem in curIAPDictionary.Values)
            {
                poolManager.ReturnToPool(iapItem);
            }

            curIAPDictionary.Clear();

            CreditsAdsItem.gameObject.SetActive(false);
            GemsAdsItem.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// An IAPItem whose click does not purchase anything. It invokes the registered callback with
    /// the stored tab and the rewards list serialized on the component.
    /// </summary>
    public class RewardAdsItem : IAPItem
    {
        [SerializeField]
        private List<IAPReward> rewards;

        private Action<IAPViewTab, List<IAPReward>> onClick;
        private IAPViewTab curTab;

        /// <summary>
        /// Holds a single callback and tab. Each call overwrites both.
        /// </summary>
        public void RegisterRewardAds(IAPViewTab tab, Action<IAPViewTab, List<IAPReward>> onClickCallback)
        {
            onClick = onClickCallback;
            curTab = tab;
        }

        public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // RegisterRewardAds must have run first. With no callback stored, this invocation
            // throws NullReferenceException.
            onClick(curTab, rewards);
        }
    }
}
