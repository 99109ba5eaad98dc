/*
 * Loadout controller bean handling an item click with its GoodsType and slot, and the weapon and
 * item switch clicks.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Goods;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Loadout
{
    public interface ILoadoutUIController : IUIController, IBean
    {
        void ItemClicked(GoodsType itemType, int slotIndex);

        void WeaponSwitchClicked();

        void ItemSwitchClicked();
    }
}
