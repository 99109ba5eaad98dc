/*
 * Weapon upgrade view: opens on a weapon id or equipped slot, lists weapons with equipped and
 * selected indexes, shows name, stat limits, current and upgraded stats, upgrade levels against
 * maximums and a preview, prices the coin, gem and skip options, and forwards the matching clicks.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Core;
using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Concept.Menu.Upgrade
{
    public interface IUpgradeView : IView, IBean
    {
        void OpenOnWeapon(int weaponID);

        void OpenOnEquipedSlot(int index);

        /// <summary>
        /// weaponNames is a List of Sprite, not of strings.
        /// </summary>
        void UpdateWeaponList(
            List<Sprite> weaponNames,
            List<int> equipedIndexes,
            int selectedIndex);

        void UpdateWeaponInfo(string weaponName, bool weaponEquiped);

        void UpdateWeaponStatsLimits(WeaponStat[] limits);

        void UpdateWeaponStats(WeaponConfig currentConfig, WeaponConfig upgradedConfig);

        /// <summary>
        /// Current levels and maximum levels come as parallel int arrays, with the selected upgrade
        /// as a separate index.
        /// </summary>
        void UpdateWeaponUpgrades(
            int[] curUpgradeLevels,
            int[] maxLevels, int selectedIndex);

        void UpdateWeaponPrewiew(GameObject previewModel);

        void UpdateUpgradeForCoins(int price, int timerValue);

        void UpdateUpgradeForGems(int price);

        void UpdateSkipUpgrade(int price, int timerValue);

        void SelectWeapon(int weaponIndex);

        void SelectUpgrade(int upgradeIndex);

        void UpgradeForCoins();

        void UpgradeForGems();
        void SkipUpgradeTimer();

        void OpenEquipPanel();
    }
}
