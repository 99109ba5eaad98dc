/*
 * Gun shop controller bean: panels open by weapon type, weapon id or equipped slot, and the button
 * handlers cover buying with gems or gold, equipping, and buying or skipping upgrades.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.GunShop
{
    public interface IGunShopUIController : IUIController, IBean
    {
        void InitFeaturedWeaponPanel();

        /// <summary>
        /// Called with no argument, the panel opens on WeaponType.Pistol; passing a WeaponType or
        /// an int id picks between the two overloads.
        /// </summary>
        void InitGunShopPanel(WeaponType type = WeaponType.Pistol);

        void InitGunShopPanel(int weaponID);

        void InitUpgradePanelBySlot(int index);
            
        void InitUpgradePanelByID(int weaponID);

		void TapToDetailsButtonClicked();

        void BuyGunWithDiscaunt();

        void GunButtonClicked(int gunId);

        void GunTypeButtonClicked(WeaponType weaponType);

        void UseButtonClicked();

        void BuyForGemButtonClicked();

        void BuyForGoldButtonClicked();

        void SelectWeaponForUpgrade(int weaponIndex);

        void SelectUpgrade(int upgradeIndex);

        void OpenEquipPanel();

        /// <summary>
        /// gunID defaults to -1 when left out.
        /// </summary>
        void BuyGun(GoodsType currencyType, int currentPrice, int gunID = -1);

        void BuyUpgradeWithCoins();
        void BuyUpgradeWithGems();
        void SkipUpgradeTimer();
    }
}
