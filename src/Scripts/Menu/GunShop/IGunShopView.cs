/*
 * Gun shop view: opens on a category or a weapon, repaints the gun list and type tabs from
 * WeaponConfig lists and per-type count strings, marks equipped and selected guns, and updates
 * stat limits.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Core;
using System.Collections.Generic;

namespace Brarorix.Concept.Menu.GunShop
{
    public interface IGunShopView : IView, IBean
    {
        void OpenOnCategory(WeaponType type);

        void OpenOnWeapon(int weaponID);

        void RepaintChoiceGunPanelView(List<WeaponConfig> weaponConfigs);

        void SetEquippedGuns(WeaponConfig[] equippedIDs);

        /// <summary>
        /// Receives both the current config and the fully upgraded one, with bought and equipped
        /// flags.
        /// </summary>
        void SetSelectedGun(
            WeaponConfig currentConfig,
            WeaponConfig maxUpgradeWeaponConfig,
            bool isBought,
            bool isEquiped);

        void RepaintChoiceGunTypePanel(
            WeaponType currentWeaponType,
            System.Collections.Generic.Dictionary<WeaponType, string> counts);

        void UpdateWeaponStatsLimits(WeaponStat[] limits);
    }
}
