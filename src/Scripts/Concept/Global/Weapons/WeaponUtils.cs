/*
 * Adds upgrade levels to a weapon's stats in place.
 */
using UnityEngine;

namespace Brarorix.Concept.Global.Weapons
{
    public static class WeaponUtils
    {
        /// <summary>
        /// upgrades[i] is the level count for weapon.Upgrades[i], and levels 0 to count-1 each add
        /// their values to the matching base stat. Example: base Damage 5 with three levels adding
        /// 10 each, and {3}, gives 35. Counts beyond the defined levels, more entries than
        /// Upgrades, or a stat type missing from the weapon throw.
        /// </summary>
        public static void UpgradeWeaponStats(WeaponConfig weaponConfig, int[] upgrades)
        {
            for (int upgradeIndex = 0; upgradeIndex < upgrades.Length; upgradeIndex++)
            {
                WeaponUpgrade upgradeConfig = weaponConfig.Upgrades[upgradeIndex];

                for (int upgradeLevel = 0; upgradeLevel < upgrades[upgradeIndex]; upgradeLevel++)
                {
                    WeaponUpgradeStats upgradeStatsByLevel = upgradeConfig.StatsByLevel[upgradeLevel];

                    for (int addedStatIndex = 0; addedStatIndex < upgradeStatsByLevel.UpgradeValues.Length; addedStatIndex++)
                    {
                        WeaponStat upgradeStat = upgradeStatsByLevel.UpgradeValues[addedStatIndex];
                        WeaponStat weaponStatForUpgrade = weaponConfig.GetStatByType(upgradeStat.StatType);

                        weaponStatForUpgrade.Value += upgradeStat.Value;
                    }
                }
            }
        }
    }
}
