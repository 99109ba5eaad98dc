/*
 * Runs the consumables shop. On open it loads the consumable item configs, draws them, selects the
 * first one, and listens for changes to the equipped-consumables goods value until close.
 * Selecting an item stores its config, pushes its owned count and model preview to the view, and
 * recomputes the interaction button from that count and the cached equipped types. Buy checks the
 * item cap and the gold or gem balance, then either adds one item and deducts the price, or shows
 * a dialog that opens the IAP pop-up on the matching tab. Using a menu item opens a crate after an
 * animation delay or refills energy, then removes one unit from stock.
 */
using Brarorix.Concept.Common;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Analytics;
using Brarorix.Concept.Global.IAPManager;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Menu.Crate;
using Brarorix.Concept.Menu.Energy;
using Brarorix.Concept.Menu.Equip;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Global.Sound;
using System;
using System.Collections;
using System.Collections.Generic;
using Brarorix.Concept.Menu.Empty;
using Brarorix.Concept.Menu.IAP;
using Brarorix.Concept.Menu.YesOrNoDialog;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.Items
{
    [Singleton]
    public class ItemShopUIController : BaseUIController, IItemShopUIController
    {
        [Inject]
        private IItemShopView view;
        [Inject]
        private IItemManager itemManager;
        [Inject]
        private IGoodsManager goodsManager;
        [Inject]
        private IEquipView equipView;
        [Inject]
        private ILocalizationManager localizationManager;
        [Inject]
        private ICrateManager crateManager;
        [Inject]
        private IYesOrNoPopupView YesNoView;
        [Inject]
        private IIAPView iiapView;
        [Inject]
        private IEnergyManager energyManager;
        [Inject]
        private IEmptyView emptyView;

        /// <summary>
        /// Refilled from the item manager on every open. ChangeCurrentSelectedItem searches only
        /// this list.
        /// </summary>
        private List<ItemConfig> consumableConfigs = new List<ItemConfig>();
        /// <summary>
        /// Cached equipped consumable types, refreshed on open and whenever that goods value
        /// changes. IsItemEquipped scans this array.
        /// </summary>
        private GoodsType[] equippedConsumablesTypes;
        /// <summary>
        /// Null until the first SelectItem call. OnFocus checks for null, while Buy,
        /// InteractionClicked and UpdateInteractionButton assume it is set.
        /// </summary>
        private ItemConfig currentSelectedItem;

        /// <summary>
        /// Seconds to wait after the crate model action starts before the crate is actually opened.
        /// </summary>
        private const float OpenCrateAnimationLength = 3.5f;

        public override void OnOpen()
        {
            base.OnOpen();

            // The equipped cache is filled before the first selection below computes the
            // interaction button, which reads that cache.
            UpdateEquippedConsumables();
            goodsManager.AddListener<GoodsType[]>(GoodsType.EquipedConsumables, OnChangeEquippedConsumables, EventContextType.Scene);

            // The list is reused across opens, so it is emptied before the item manager fills it
            // through the ref argument.
            consumableConfigs.Clear();
            itemManager.GetConsumableConfigs(ref consumableConfigs);

            view.DrawItems(consumableConfigs);

            // Expects at least one consumable config. With an empty list this index throws.
            SelectItem(consumableConfigs[0].ItemType);
        }

        public override void OnClose()
        {
            base.OnClose();
            // Removes the listener with the same type, key, handler and context that OnOpen used,
            // so change callbacks stop after close.
            goodsManager.RemoveListener<GoodsType[]>(GoodsType.EquipedConsumables, OnChangeEquippedConsumables, EventContextType.Scene);
        }

        /// <summary>
        /// Does nothing when the item count is already at its maximum. With byGems the gem price is
        /// compared with the Crystalls balance, otherwise the gold price is compared with Money.
        /// Example: with GoldPrice 50 and Money 60, the item count goes up by 1 and Money drops to
        /// 10; with Money 40, a dialog asks whether to buy more.
        /// </summary>
        public void Buy(bool byGems = false)
        {
            if (goodsManager.IsReachedMaximumValue<int>(currentSelectedItem.ItemType))
            {
                return;
            }

            GoodsType moneyOfPurchaseType;
            int priceOfPurcachse;

            if (byGems)
            {
                priceOfPurcachse = currentSelectedItem.GemPrice;
                moneyOfPurchaseType = GoodsType.Crystalls;
            }
            else
            {
                priceOfPurcachse = currentSelectedItem.GoldPrice;
                moneyOfPurchaseType = GoodsType.Money;
            }

            // Uses >=, so a balance exactly equal to the price is enough.
            bool moneyWasEnought = goodsManager.GetGoodsValue<int>(moneyOfPurchaseType) >= priceOfPurcachse;
            if (moneyWasEnought)
            {
                goodsManager.ChangeGoodsValue(currentSelectedItem.ItemType, 1);
                goodsManager.ChangeGoodsValue(moneyOfPurchaseType, -priceOfPurcachse);

                // Refreshes the view afterwards so the new count and button state are shown.
                UpdateSelectedItemInformation();
            }
            else
            {
                string popupTitle = byGems ? localizationManager.Translate("NOT ENOUGH GEMS") : localizationManager.Translate("NOT ENOUGH GOLD");
                string popupMessage = localizationManager.Translate("DO YOU WANT TO BUY MORE?");

                // Yes opens the IAP pop-up on the gems tab after a gem shortfall, or on the
                // credits tab after a gold shortfall. No has no action.
                YesNoView.OpenWithMessage(popupTitle, popupMessage,
                    () => { OpenDonationPopup(byGems); }, null);
            }
        }

        /// <summary>
        /// In-game items open the equip offer, and menu items are used immediately. Any other usage
        /// type does nothing.
        /// </summary>
        public void InteractionClicked()
        {
            switch (currentSelectedItem.ItemUsageType)
            {
                case ItemUsageType.UseInGame:
                    equipView.OpenItemEquipOffer(currentSelectedItem.ItemType);
                    break;
                case ItemUsageType.UseInMenu:
                    UseItemInMenu(currentSelectedItem.ItemType);
                    break;
            }
        }

        /// <summary>
        /// Restarts the model preview when focus returns, and skips it if nothing has been selected
        /// yet.
        /// </summary>
        public override void OnFocus()
        {
            if (currentSelectedItem == null)
            {
                return;
            }

            view.StartShowModelPreview(currentSelectedItem.ShopModel);
        }

        public override void OnFocusLost()
        {
            view.StopShowModelPreview();
        }

        /// <summary>
        /// The highlighter moves first, then currentSelectedItem is switched, so the information
        /// and preview below use the new config.
        /// </summary>
        public void SelectItem(GoodsType goodType)
        {
            view.SetHighlighterToItem(goodType);

            ChangeCurrentSelectedItem(goodType);
            UpdateSelectedItemInformation();

            view.StartShowModelPreview(currentSelectedItem.ShopModel);
        }

        /// <summary>
        /// slot indexes the equipped consumables array, and an out-of-range slot throws. The
        /// selection is routed through the view's SelectItem rather than this class's.
        /// </summary>
        public void SelectItemInSlot(int slot)
        {
            ItemConfig[] equipedConsumables = goodsManager.GetEquipedConsumables();
            view.SelectItem(equipedConsumables[slot].ItemType);
        }

        private void UpdateSelectedItemInformation()
        {
            int numberOfItemsHeaves = goodsManager.GetGoodsValue<int>(currentSelectedItem.ItemType);

            view.SetInformationAboutSelectedItem(currentSelectedItem, numberOfItemsHeaves);

            UpdateInteractionButton();
        }

        /// <summary>
        /// The loop does not stop at a match, so with duplicate item types the last one wins. If
        /// nothing matches, the previous selection stays.
        /// </summary>
        private void ChangeCurrentSelectedItem(GoodsType goodType)
        {
            for (int i = 0; i < consumableConfigs.Count; i++)
            {
                var curItemConfig = consumableConfigs[i];
                if (curItemConfig.ItemType == goodType)
                {
                    currentSelectedItem = curItemConfig;
                }
            }
        }

        private void UpdateEquippedConsumables()
        {
            equippedConsumablesTypes = goodsManager.GetGoodsValue<GoodsType[]>(GoodsType.EquipedConsumables);
        }

        /// <summary>
        /// Menu-use items never count as equipped. Example: an unequipped in-game item with count 2
        /// yields (true, false, false); after equipping it yields (false, true, false); a menu item
        /// with count 0 yields (false, false, true).
        /// </summary>
        private void UpdateInteractionButton()
        {
            bool isItemIsUsedInGameMenu = currentSelectedItem.ItemUsageType == ItemUsageType.UseInMenu;
            int itemsCount = goodsManager.GetGoodsValue<int>(currentSelectedItem.ItemType);

            bool isItemEquipped = !isItemIsUsedInGameMenu && IsItemEquipped(currentSelectedItem.ItemType);
            bool isEquipActive = !isItemEquipped && itemsCount > 0;

            view.ChangeInteractionButton(isEquipActive, isItemEquipped, isItemIsUsedInGameMenu);
        }

        /// <summary>
        /// Linear scan of the cached array. It depends on UpdateEquippedConsumables having run,
        /// which OnOpen ensures.
        /// </summary>
        private bool IsItemEquipped(GoodsType currentType)
        {
            for (int i = 0; i < equippedConsumablesTypes.Length; i++)
            {
                var equippedItemType = equippedConsumablesTypes[i];
                if (currentType == equippedItemType)
                {
                    return true;
                }
            }
            return false;
        }

        private void OnChangeEquippedConsumables(GoodsEventBase eventBase)
        {
            // The cache must be refreshed before the button is recomputed, because the button
            // reads it.
            UpdateEquippedConsumables();

            UpdateInteractionButton();
        }

        /// <summary>
        /// Unknown item types throw before any stock change. Batteries return early without
        /// consuming a unit when energy is already full.
        /// </summary>
        private void UseItemInMenu(GoodsType itemType)
        {
            switch (itemType)
            {
                case GoodsType.BronzeCrate:
                case GoodsType.SilverCrate:
                case GoodsType.GoldCrate:
                    view.TriggerModelAction();
                    emptyView.Open();
                    // The crate opens only after the coroutine's delay, but the stock decrement
                    // below runs immediately.
                    StartCoroutine(Timer(OpenCrateAnimationLength, () =>
                    {
                        emptyView.Close();
                        crateManager.OpenCrate(itemType);
                    }));
                    
                    break;
                case GoodsType.BigBattery:
                    {
                        if (energyManager.EnergyIsFull())
                        {
                            return;
                        }

                        energyManager.RestoreEnergy();
                        break;
                    }
                case GoodsType.SmallBattery:
                    {
                        if (energyManager.EnergyIsFull())
                        {
                            return;
                        }

                        energyManager.ChangeEnergy(1);
                        break;
                    }
                default:
                    {
                        throw new Exception(string.Format("Not implment menu usage for item with type: '{0}'", itemType));
                    }
            }

            // Reached only after a successful use branch, and removes exactly one unit.
            goodsManager.ChangeGoodsValue(itemType, -1);

            UpdateSelectedItemInformation();
        }

        private void OpenDonationPopup(bool onGems)
        {
            var donationType = onGems ? IAPViewTab.Gems : IAPViewTab.Credits;
            iiapView.Open(donationType);
        }

        /// <summary>
        /// Coroutine helper: waits waitTime seconds of scaled game time, then runs the callback
        /// once.
        /// </summary>
        private IEnumerator Timer(float waitTime, Action callback)
        {
            yield return new WaitForSeconds(waitTime);
            callback();
        }
    }
}
