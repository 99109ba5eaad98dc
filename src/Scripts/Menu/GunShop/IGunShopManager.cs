/*
 * Gun shop bean: installs an upgrade for a weapon and upgrade index over a float duration, reports
 * the remaining time as an int, and gives the sale weapon, sale value and instant-upgrade cost.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.GunShop
{
    public interface IGunShopManager : IBean
    {
        void InstalUpgrade(int weaponID, int upgradeIndex, float instalationDuration);

        int RemainingInstalationTime(int weaponID, int upgradeIndex);

        int GetWeaponOnSale();

        int GetSaleValue();

        int GetInstantUpgradeCost();
    }
}
