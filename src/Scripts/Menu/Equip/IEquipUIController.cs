/*
 * Equip controller bean that offers a weapon by id or an item by GoodsType for equipping, then
 * takes the choice of the first or second slot.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Goods;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Equip
{
    public interface IEquipUIController : IUIController, IBean
    {
        void DisplayEquipWeaponOffer(int weaponId);

        void DisplayEquipItemOffer(GoodsType itemGoodType);

        void EquipInFirstSlotClicked();

        void EquipInSecondSlotClicked();
    }
}
