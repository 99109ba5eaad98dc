using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.GunShop
{
    public interface IGunShopManager : IBean
    {
        int GetWeaponOnSale();

        int GetSaleValue();

        int GetInstantUpgradeCost();

        void InstalUpgrade(int weaponID, int upgradeIndex, float instalationDuration);

        int RemainingInstalationTime(int weaponID, int upgradeIndex);
    }
}
