/*
 * Runs three menu panels from shared state: the featured sale weapon, the gun shop list and the
 * weapon upgrade panel. Each public handler reads weapons and goods from the managers, changes
 * them through Pay, AddBoughtWeapon or InstalUpgrade, then repaints the views. selectedGun holds
 * the gun shop's choice, while upgradeWeapons, upgradeWeaponIndex and selectedUpgrade hold the
 * upgrade panel's, so InitUpgradePanelByID or InitUpgradePanelBySlot must run before the other
 * upgrade calls. While an installation counts down, Update pumps a one-second timer that refreshes
 * the remaining time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Menu.Equip;
using Brarorix.Concept.Menu.FeaturedWeapon;
using Brarorix.Concept.Menu.Upgrade;
using Brarorix.Concept.Menu.YesOrNoDialog;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.GunShop
{
    [Singleton]
    public class GunShopUIController : BaseUIController, IGunShopUIController
    {
        [Inject]
        private IGunShopView gunShopView;
        [Inject]
        private IUpgradeView upgradeView;
        [Inject]
        private IFeaturedWeaponView featuredWeaponView;
        [Inject]
        private IEquipView equipView;
        [Inject]
        private IYesOrNoPopupView yesOrNoView;
        [Inject]
        private IGoodsManager goodsManager;
        [Inject]
        private IWeaponManager weaponManager;
        [Inject]
        private IGunShopManager gunShopManager;
        [Inject]
        private ILocalizationManager localizationManager;

        /// <summary>
        /// Seconds between reads of the remaining installation time while a countdown is shown.
        /// </summary>
        private const float UpgradeTimerPeriod = 1f;

        private WeaponConfig selectedGun;
        private List<WeaponConfig> upgradeWeapons;
        private int upgradeWeaponIndex;
        /// <summary>
        /// Index into the weapon's Upgrades array, or -1 when no upgrade is chosen, in which case
        /// NextUpgradeStats returns null.
        /// </summary>
        private int selectedUpgrade = -1;
        /// <summary>
        /// -1 means no countdown is running; Update pumps the timer only for other values and only
        /// while the panel is open.
        /// </summary>
        private int upgradeRemainingTime = -1;
        private SlowUpdateProc upgradeTimerUpdate;

        private void Awake()
        {
            // Built once, so its elapsed time carries over between countdowns: a leftover 0.7 s
            // makes the first tick of the next countdown come after 0.3 s.
            upgradeTimerUpdate = new SlowUpdateProc(UpdateUpgradeTimer, UpgradeTimerPeriod);
        }

        private void Update()
        {
            if (IsOpened && upgradeRemainingTime != -1)
            {
                upgradeTimerUpdate.ProceedOnFixedUpdate();
            }
        }

        public override void OnClose()
        {
            base.OnClose();
            // Resetting the sentinel stops the countdown pump until UpdateUpgradePanel runs again.
            upgradeRemainingTime = -1;
        }

        public override void OnFocus()
        {
            base.OnFocus();
            // Re-reading the selected gun by ID refreshes its upgrade levels and its bought and
            // equipped marks each time focus returns.
            if (selectedGun != null)
            {
                SelectGun(selectedGun.ID);
            }
        }

        #region Featured weapon

        public void InitFeaturedWeaponPanel()
        {
            int weaponID = gunShopManager.GetWeaponOnSale();
            // -1 means no weapon is on sale: the price fields are cleared and the preview is left
            // as it was.
            if (weaponID == -1)
            {
                featuredWeaponView.SetPrice(string.Empty, string.Empty, string.Empty, false);
                return;
            }

            WeaponConfig weapon = weaponManager.GetWeapon(weaponID, goodsManager.GetWeaponUpgradesLevels(weaponID));
            // A positive GemPrice makes it a gem purchase; PriceOf and BuyGunWithDiscaunt choose
            // the currency by the same test.
            bool isGem = weapon.GemPrice > 0;
            // Example: sale 20, GoldPrice 1500 and GemPrice 0 give prices "1500" and "1200" and
            // the label "-20%"; a bought weapon gets no label.
            string discount = IsBought(weaponID) ? string.Empty : string.Format("-{0}%", gunShopManager.GetSaleValue());
            featuredWeaponView.SetPrice(PriceOf(weapon).ToString(), DiscountPrice(weapon).ToString(), discount, isGem);
            featuredWeaponView.ShowWeapon(weapon.PreviewModel);
        }

        public void TapToDetailsButtonClicked()
        {
            gunShopView.OpenOnWeapon(gunShopManager.GetWeaponOnSale());
        }

        public void BuyGunWithDiscaunt()
        {
            int weaponID = gunShopManager.GetWeaponOnSale();
            // Nothing happens when no weapon is on sale or it is already bought.
            if (weaponID == -1 || IsBought(weaponID))
            {
                return;
            }

            WeaponConfig weapon = weaponManager.GetWeapon(weaponID, goodsManager.GetWeaponUpgradesLevels(weaponID));
            // Charges the discounted price, and InitFeaturedWeaponPanel runs after a confirmed
            // purchase so the discount label disappears.
            BuyGun(weapon.GemPrice > 0 ? GoodsType.Crystalls : GoodsType.Money, DiscountPrice(weapon), weaponID, InitFeaturedWeaponPanel);
        }

        #endregion

        #region Gun shop

        public void InitGunShopPanel(WeaponType type = WeaponType.Pistol)
        {
            InitGunShopPanel(type, -1);
        }

        public void InitGunShopPanel(int weaponID)
        {
            // The tab shown is the weapon's type, read from its max-upgrade config, and that
            // weapon is then selected.
            InitGunShopPanel(weaponManager.GetWeaponWithMaxUpgrades(weaponID).Type, weaponID);
        }

        public void GunTypeButtonClicked(WeaponType weaponType)
        {
            InitGunShopPanel(weaponType, -1);
        }

        public void GunButtonClicked(int gunId)
        {
            SelectGun(gunId);
        }

        public void UseButtonClicked()
        {
            // Needs selectedGun set; an equipped gun opens its upgrade view, any other gun the
            // equip offer.
            if (IsEquipped(selectedGun.ID))
            {
                upgradeView.OpenOnWeapon(selectedGun.ID);
            }
            else
            {
                equipView.OpenWeaponEquipOffer(selectedGun.ID);
            }
        }

        public void BuyForGemButtonClicked()
        {
            BuyGun(GoodsType.Crystalls, (int)selectedGun.GemPrice);
        }

        public void BuyForGoldButtonClicked()
        {
            BuyGun(GoodsType.Money, (int)selectedGun.GoldPrice);
        }

        public void BuyGun(GoodsType currencyType, int currentPrice, int gunID = -1)
        {
            BuyGun(currencyType, currentPrice, gunID, null);
        }

        // The purchase that can be paid is confirmed first (the popup's YES), as its test's popup confirms it.
        private void BuyGun(GoodsType currencyType, int currentPrice, int gunID, Action bought)
        {
            if (!CanPay(currencyType, currentPrice))
            {
                return;
            }

            // The weapon is fixed before the popup opens, so a selection change while it is open
            // does not change what is bought.
            int weaponID = gunID == -1 ? selectedGun.ID : gunID;
            yesOrNoView.OpenWithMessage(localizationManager.Translate("BUY"), localizationManager.Translate("ARE YOU SURE?"), () =>
            {
                // Pay checks the balance again, since it may have changed while the popup was
                // open, and shows the shortage popup if it did.
                if (!Pay(currencyType, currentPrice))
                {
                    return;
                }

                goodsManager.AddBoughtWeapon(weaponID);

                // Repaints the gun shop on the selected gun so its bought mark and counts update;
                // a featured purchase repaints it too.
                if (selectedGun != null)
                {
                    InitGunShopPanel(selectedGun.Type, selectedGun.ID);
                }

                bought?.Invoke();
            }, null);
        }

        private void InitGunShopPanel(WeaponType type, int weaponID)
        {
            WeaponConfig[] allWeapons = weaponManager.GetAllWeapons();
            // Per type, bought count over total: 2 of 5 pistols bought gives "2/5", and a type
            // with no weapons gives "0/0".
            Dictionary<WeaponType, string> counts = new Dictionary<WeaponType, string>();
            foreach (WeaponType weaponType in Enum.GetValues(typeof(WeaponType)))
            {
                WeaponConfig[] ofType = allWeapons.Where(weapon => weapon.Type == weaponType).ToArray();
                counts[weaponType] = string.Format("{0}/{1}", ofType.Count(weapon => IsBought(weapon.ID)), ofType.Length);
            }

            List<WeaponConfig> weapons = allWeapons.Where(weapon => weapon.Type == type).ToList();
            gunShopView.RepaintChoiceGunTypePanel(type, counts);
            gunShopView.RepaintChoiceGunPanelView(weapons);
            gunShopView.UpdateWeaponStatsLimits(weaponManager.GetStatLimits());

            // With no weapon asked for, the first of the type is selected; an empty type selects
            // nothing and selectedGun keeps its previous value.
            if (weaponID == -1 && weapons.Count > 0)
            {
                weaponID = weapons[0].ID;
            }

            if (weaponID != -1)
            {
                SelectGun(weaponID);
            }
        }

        private void SelectGun(int weaponID)
        {
            selectedGun = weaponManager.GetWeapon(weaponID, goodsManager.GetWeaponUpgradesLevels(weaponID));
            gunShopView.SetEquippedGuns(goodsManager.GetEquippedWeapons());
            // The view gets the config at the player's upgrade levels together with the config at
            // full upgrades.
            gunShopView.SetSelectedGun(selectedGun, weaponManager.GetWeaponWithMaxUpgrades(weaponID),
                IsBought(weaponID), IsEquipped(weaponID));
        }

        #endregion

        #region Upgrade

        public void InitUpgradePanelBySlot(int index)
        {
            // index must be a valid equipped slot; an empty slot (null) falls through to the first
            // equipped weapon.
            WeaponConfig weapon = goodsManager.GetEquippedWeapons()[index];
            InitUpgradePanelByID(weapon == null ? -1 : weapon.ID);
        }

        public void InitUpgradePanelByID(int weaponID)
        {
            // upgradeWeapons is set only here, and every later index refers to this list until the
            // panel is initialised again.
            upgradeWeapons = goodsManager.GetBoughtWeapons();
            if (weaponID == -1)
            {
                // First throws when every equipped slot is null, so at least one weapon must be
                // equipped.
                weaponID = goodsManager.GetEquippedWeapons().First(weapon => weapon != null).ID;
            }

            // A weapon not in the bought list gives FindIndex -1, clamped to 0, so the first
            // bought weapon is shown instead.
            upgradeWeaponIndex = Mathf.Max(0, upgradeWeapons.FindIndex(weapon => weapon.ID == weaponID));
            selectedUpgrade = -1;
            UpdateUpgradePanel();
        }

        public void SelectWeaponForUpgrade(int weaponIndex)
        {
            // An index past the last bought weapon opens the gun shop instead of selecting
            // anything.
            if (weaponIndex >= upgradeWeapons.Count)
            {
                gunShopView.Open();
                return;
            }

            upgradeWeaponIndex = weaponIndex;
            selectedUpgrade = -1;
            UpdateUpgradePanel();
        }

        public void SelectUpgrade(int upgradeIndex)
        {
            selectedUpgrade = upgradeIndex;
            UpdateUpgradePanel();
        }

        public void BuyUpgradeWithCoins()
        {
            WeaponUpgradeStats upgrade = NextUpgradeStats();
            // Coins install over the upgrade's TimeToInstal; the refresh then starts the countdown
            // when time remains.
            if (upgrade != null && Pay(GoodsType.Money, upgrade.GoldPrice))
            {
                gunShopManager.InstalUpgrade(UpgradeWeaponID(), selectedUpgrade, upgrade.TimeToInstal);
                UpdateUpgradePanel();
            }
        }

        public void BuyUpgradeWithGems()
        {
            WeaponUpgradeStats upgrade = NextUpgradeStats();
            if (upgrade != null && Pay(GoodsType.Crystalls, upgrade.GemPrice))
            {
                gunShopManager.InstalUpgrade(UpgradeWeaponID(), selectedUpgrade, 0);
                UpdateUpgradePanel();
            }
        }

        public void SkipUpgradeTimer()
        {
            // Skipping needs a chosen upgrade whose remaining time is not -1, the value the code
            // treats as no installation; it then charges the instant cost and reinstalls with time
            // 0.
            if (selectedUpgrade != -1 && gunShopManager.RemainingInstalationTime(UpgradeWeaponID(), selectedUpgrade) != -1
                && Pay(GoodsType.Crystalls, gunShopManager.GetInstantUpgradeCost()))
            {
                gunShopManager.InstalUpgrade(UpgradeWeaponID(), selectedUpgrade, 0);
                UpdateUpgradePanel();
            }
        }

        public void OpenEquipPanel()
        {
            equipView.OpenWeaponEquipOffer(UpgradeWeaponID());
        }

        private void UpdateUpgradePanel()
        {
            int weaponID = UpgradeWeaponID();
            int[] levels = goodsManager.GetWeaponUpgradesLevels(weaponID);
            WeaponConfig weapon = weaponManager.GetWeapon(weaponID, levels);
            WeaponConfig[] equipped = goodsManager.GetEquippedWeapons();

            List<int> equippedIndexes = new List<int>();
            // Example: bought [A, B, C] and equipped slots [C, null, A] give equippedIndexes [0,
            // 2].
            for (int i = 0; i < upgradeWeapons.Count; i++)
            {
                if (equipped.Any(equippedWeapon => equippedWeapon != null && equippedWeapon.ID == upgradeWeapons[i].ID))
                {
                    equippedIndexes.Add(i);
                }
            }

            upgradeView.UpdateWeaponList(upgradeWeapons.Select(upgradeWeapon => upgradeWeapon.Sprite).ToList(), equippedIndexes, upgradeWeaponIndex);
            upgradeView.UpdateWeaponInfo(localizationManager.Translate(weapon.NameKey), IsEquipped(weaponID));
            upgradeView.UpdateWeaponStatsLimits(weaponManager.GetStatLimits());
            upgradeView.UpdateWeaponUpgrades(levels, weapon.GetMaxUpgradesArray(), selectedUpgrade);
            upgradeView.UpdateWeaponPrewiew(weapon.PreviewModel);

            WeaponUpgradeStats upgrade = NextUpgradeStats();
            WeaponConfig upgraded = weapon;
            if (upgrade != null)
            {
                // The clone is bumped, not levels, which was already handed to
                // UpdateWeaponUpgrades; levels [2, 0, 1] with upgrade 0 chosen preview [3, 0, 1].
                int[] upgradedLevels = (int[])levels.Clone();
                upgradedLevels[selectedUpgrade]++;
                upgraded = weaponManager.GetWeapon(weaponID, upgradedLevels);
            }

            // No chosen upgrade sets -1 and stops the countdown; any other value from the manager
            // keeps it running.
            upgradeRemainingTime = selectedUpgrade == -1 ? -1 : gunShopManager.RemainingInstalationTime(weaponID, selectedUpgrade);
            bool installing = upgradeRemainingTime > 0;
            upgradeView.UpdateWeaponStats(weapon, upgraded);
            // During an installation (time above 0) both prices show 0; a maxed or unchosen
            // upgrade shows 0 price and 0 time.
            upgradeView.UpdateUpgradeForCoins(upgrade == null || installing ? 0 : upgrade.GoldPrice, upgrade == null ? 0 : upgrade.TimeToInstal);
            upgradeView.UpdateUpgradeForGems(upgrade == null || installing ? 0 : upgrade.GemPrice);
            upgradeView.UpdateSkipUpgrade(gunShopManager.GetInstantUpgradeCost(), Mathf.Max(0, upgradeRemainingTime));
        }

        /// <summary>Counts the selected upgrade's installation down on the open panel and shows it done.</summary>
        private void UpdateUpgradeTimer()
        {
            upgradeRemainingTime = gunShopManager.RemainingInstalationTime(UpgradeWeaponID(), selectedUpgrade);
            // At -1 the whole panel is repainted, which rereads upgradeRemainingTime and so stops
            // the pump; otherwise only the skip button's time is updated.
            if (upgradeRemainingTime == -1)
            {
                UpdateUpgradePanel();
            }
            else
            {
                upgradeView.UpdateSkipUpgrade(gunShopManager.GetInstantUpgradeCost(), Mathf.Max(0, upgradeRemainingTime));
            }
        }

        private WeaponUpgradeStats NextUpgradeStats()
        {
            if (selectedUpgrade == -1)
            {
                return null;
            }

            int weaponID = UpgradeWeaponID();
            int[] levels = goodsManager.GetWeaponUpgradesLevels(weaponID);
            WeaponUpgradeStats[] stats = weaponManager.GetWeapon(weaponID, levels).Upgrades[selectedUpgrade].StatsByLevel;
            // StatsByLevel[level] holds the next level: level 2 with 3 entries returns stats[2],
            // and level 3 returns null because the upgrade is maxed.
            return levels[selectedUpgrade] < stats.Length ? stats[levels[selectedUpgrade]] : null;
        }

        private int UpgradeWeaponID()
        {
            // Valid only after InitUpgradePanelByID or InitUpgradePanelBySlot has filled
            // upgradeWeapons.
            return upgradeWeapons[upgradeWeaponIndex].ID;
        }

        #endregion

        private bool Pay(GoodsType currencyType, int price)
        {
            // On failure CanPay has already shown the shortage popup, so callers do not show it
            // themselves.
            if (!CanPay(currencyType, price))
            {
                return false;
            }

            goodsManager.ChangeGoodsValue(currencyType, -price);
            return true;
        }

        private bool CanPay(GoodsType currencyType, int price)
        {
            if (goodsManager.GetGoodsValue<int>(currencyType) < price)
            {
                yesOrNoView.OpenNotEnoghCurrencyPopup(currencyType == GoodsType.Crystalls);
                return false;
            }

            return true;
        }

        private int PriceOf(WeaponConfig weapon)
        {
            // Example: GemPrice 0 and GoldPrice 1500 give 1500; any positive GemPrice wins over
            // gold.
            return (int)(weapon.GemPrice > 0 ? weapon.GemPrice : weapon.GoldPrice);
        }

        private int DiscountPrice(WeaponConfig weapon)
        {
            // Integer maths, multiplying first: 999 at 15% off is 999 * 85 / 100 = 849, truncated
            // rather than rounded.
            return PriceOf(weapon) * (100 - gunShopManager.GetSaleValue()) / 100;
        }

        private bool IsBought(int weaponID)
        {
            return goodsManager.GetBoughtWeapons().Any(weapon => weapon.ID == weaponID);
        }

        private bool IsEquipped(int weaponID)
        {
            return goodsManager.GetEquippedWeapons().Any(weapon => weapon != null && weapon.ID == weaponID);
        }
    }
}
