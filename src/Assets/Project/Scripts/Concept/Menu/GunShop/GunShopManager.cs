/*
 * A singleton that tracks timed weapon upgrades and a daily weapon sale. PostResolved runs once
 * the preference manager is resolved. It loads the upgrades in progress, all weapons and the
 * bought weapons, and subscribes to bought-weapon events to keep that list current. It then rolls
 * a new sale once per calendar day or restores the saved one. InstalUpgrade either applies an
 * upgrade at once or records a finish time. Update then drives a periodic check that installs
 * every upgrade that is due. The in-memory progress set and the goods manager's progress list are
 * always added to and removed from together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.GunShop
{
    [Singleton]
    [PostResolveDependency(typeof(IPreferenceManager))]
    public class GunShopManager : MonoBehaviour, IGunShopManager, IPostResolved
    {
        /// <summary>
        /// This is the period handed to SlowUpdateProc for the upgrade-progress check.
        /// </summary>
        private const float SlowUpdateTime = 1f;

        [Inject]
        private IGoodsManager goodsManager;
        [Inject]
        private ITimeManager timeManager;
        [Inject]
        private IWeaponManager weaponManager;
        [Inject]
        private IPreferenceManager preferenceManager;
        
        [SerializeField]
        private int instantUpgradeCost = 2;

        private SlowUpdateProc slowUpdate;
        /// <summary>
        /// Removal builds a fresh key from only the weapon ID and upgrade index, so it depends on
        /// how UpgradeProgressInfo defines equality.
        /// </summary>
        private HashSet<UpgradeProgressInfo> upgradesInProgress;
        /// <summary>
        /// This reused buffer holds finished upgrades first, because installing one removes it from
        /// upgradesInProgress, which cannot change while it is being enumerated.
        /// </summary>
        private List<UpgradeProgressInfo> upgradesToInstal = new List<UpgradeProgressInfo>();

        private WeaponConfig[] overallWeapons;
        private List<WeaponConfig> boughtWeapons;
        /// <summary>
        /// A value of -1 means no weapon is on sale, which is what GetNewWeaponOnSale returns once
        /// every weapon is bought.
        /// </summary>
        private int weaponOnSale = -1;
        private int saleValue;
        private DateTime salesUpdateDate;

        /// <summary>
        /// The index is picked uniformly, so repeated entries weigh the odds: 10 comes up with 6 in
        /// 10 chance, 20 with 3 in 10 and 30 with 1 in 10.
        /// </summary>
        [SerializeField]
        private int[] salesDestribution = new[] {10, 10, 10, 10, 10, 10, 20, 20, 20, 30};

        #region GunShopManager

        public void PostResolved()
        {
            upgradesInProgress = goodsManager.GetUpgradesInProgress();
            slowUpdate = new SlowUpdateProc(UpdateUpgradesProgress, SlowUpdateTime);
            overallWeapons = weaponManager.GetAllWeapons();
            boughtWeapons = goodsManager.GetBoughtWeapons();
            goodsManager.AddListener(new GoodsEventBoughtWeapons(),
                (upgradesevent) => { boughtWeapons = goodsManager.GetBoughtWeapons(); }, EventContextType.Scene);

            // The default is yesterday's date, so a first run with nothing saved counts as a new
            // day and rolls a sale.
            long salesLongDate = preferenceManager.LoadValue(KeysContainer.SalesKeys.LastSalesUpdateDateKey,
                timeManager.GetCurrentDateTime().Date.AddDays(-1).Ticks);
            salesUpdateDate = new DateTime(salesLongDate);

            // If the sale was saved on day D, a check on day D+1 or later rolls and saves a new
            // sale, while a check on day D restores the saved one.
            if (IsTheNextDay(timeManager.GetCurrentDateTime(), salesUpdateDate))
            {
                weaponOnSale = GetNewWeaponOnSale();
                saleValue = GetNewSaleValue();
                preferenceManager.SaveValue(KeysContainer.SalesKeys.CurrentWeaponOnSale, weaponOnSale);
                preferenceManager.SaveValue(KeysContainer.SalesKeys.CurrentSaleValue, saleValue);
                preferenceManager.SaveValue(KeysContainer.SalesKeys.LastSalesUpdateDateKey,
                    timeManager.GetCurrentDateTime().Date.Ticks);
            }
            else
            {
                // Saved values win here. The random defaults are still computed as arguments, but
                // they are used only if a key is missing.
                weaponOnSale = preferenceManager.LoadValue(KeysContainer.SalesKeys.CurrentWeaponOnSale,
                    GetNewWeaponOnSale());
                saleValue = preferenceManager.LoadValue(KeysContainer.SalesKeys.CurrentSaleValue,
                    GetNewSaleValue());
            }
        }

        public void InstalUpgrade(int weaponID, int upgradeIndex, float instalationDuration)
        {
            // A duration below Mathf.Epsilon, meaning zero or negative, is applied immediately
            // without a progress entry.
            if (instalationDuration < Mathf.Epsilon)
            {
                InstalUpgradeInstantly(weaponID, upgradeIndex);
            }
            else
            {
                // The cast applies to the duration before the multiply, so fractions are dropped.
                // For example, 90.7 s becomes 90 × 10,000,000 = 900,000,000 ticks.
                long finishTimeLong = timeManager.GetCurrentDateTime().Ticks + (long) instalationDuration*10000000;
                UpgradeProgressInfo upgradeProgress = new UpgradeProgressInfo(weaponID, upgradeIndex, finishTimeLong);
                upgradesInProgress.Add(upgradeProgress);
                goodsManager.AddUpgradeToProgressList(upgradeProgress);
            }
        }

        public int RemainingInstalationTime(int weaponID, int upgradeIndex)
        {
            // The result is -1 when no matching upgrade is in progress. Otherwise it is the whole
            // seconds left, truncated, and it can be zero or negative if the finish time passed
            // before the next check.
            int returnValue = -1;
            foreach (UpgradeProgressInfo upgradeProgress in upgradesInProgress)
            {
                if (upgradeProgress.WeaponID == weaponID && upgradeProgress.UpgradeIndex == upgradeIndex)
                {
                    returnValue = (int) ((upgradeProgress.FinishTime - timeManager.GetCurrentDateTime().Ticks) / 10000000);
                    break;
                }
            }
            return returnValue;
        }

        public int GetWeaponOnSale()
        {
            return weaponOnSale;
        }

        public int GetSaleValue()
        {
            return saleValue;
        }

        /// <summary>
        /// The candidates are weapons whose ID is in no bought entry, and one is chosen uniformly;
        /// -1 is returned when none remain.
        /// </summary>
        private int GetNewWeaponOnSale()
        {
            List<WeaponConfig> notBoughtWeapons = new List<WeaponConfig>();
            for (int i = 0; i < overallWeapons.Length; i++)
            {
                if (boughtWeapons.All(bw => bw.ID != overallWeapons[i].ID))
                {
                    notBoughtWeapons.Add(overallWeapons[i]);
                }
            }
            if (notBoughtWeapons.Count == 0)
            {
                return -1;
            }
            // Random.Range with integer bounds excludes the maximum, so the index is between 0 and
            // Count-1.
            var weaponIndex = UnityEngine.Random.Range(0, notBoughtWeapons.Count);
            return notBoughtWeapons[weaponIndex].ID;
        }
        
        private int GetNewSaleValue()
        {
            var newSaleValueIndex = UnityEngine.Random.Range(0, salesDestribution.Length);
            return salesDestribution[newSaleValueIndex];
        }

        #endregion

        #region IGunShopManager

        public int GetInstantUpgradeCost()
        {
            return instantUpgradeCost;
        }

        #endregion

        private void InstalUpgradeInstantly(int weaponID, int upgradeIndex)
        {
            // The level array from the goods manager is changed in place, with one added at
            // upgradeIndex, and written back. Any progress entry for that slot is then cleared.
            int[] upgradeLevels = goodsManager.GetWeaponUpgradesLevels(weaponID);
            upgradeLevels[upgradeIndex]++;
            goodsManager.ChangeWeaponUpgrades(weaponID, upgradeLevels);
            UpgradeProgressInfo upgradeProgress = new UpgradeProgressInfo(weaponID, upgradeIndex);
            upgradesInProgress.Remove(upgradeProgress);
            goodsManager.RemoveUpgradeFromProgressList(upgradeProgress);
        }

        private void Update()
        {
            slowUpdate.ProceedOnFixedUpdate();
        }

        private void UpdateUpgradesProgress()
        {
            upgradesToInstal.Clear();
            foreach (UpgradeProgressInfo upgradeProgress in upgradesInProgress)
            {
                int remainingTime = (int) ((upgradeProgress.FinishTime - timeManager.GetCurrentDateTime().Ticks)/10000000);
                // Truncation counts anything less than a second away as due: 0.8 s left becomes 0
                // and is installed.
                if (remainingTime < 1)
                {
                    upgradesToInstal.Add(upgradeProgress);
                }
            }
            foreach (UpgradeProgressInfo installedUpgrade in upgradesToInstal)
            {
                InstalUpgradeInstantly(installedUpgrade.WeaponID, installedUpgrade.UpgradeIndex);
            }
        }

        private bool IsTheNextDay(DateTime toBeVerified, DateTime referenceDate)
        {
            // Only calendar dates are compared: a reference at 23:59 and a check at 00:01 the next
            // day count as the next day, while any later time on the same day does not.
            DateTime nextDay = referenceDate.Date.AddDays(1);
            bool isTheNextDay = nextDay <= toBeVerified.Date;
            return isTheNextDay;
        }
    }
}
