/*
 * Declares the round inventory bean, also an event controller for InventoryEventBase: it checks
 * whether shooting is possible, spends and adds ammo, uses slots or goods bonuses, and reports the
 * current weapon config.
 */
using UnityEngine;

using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Global.Goods;

using Brarorix.Injectro.Core;
using Brarorix.Concept.Common;
using Brarorix.Concept.Round.Shoot;

namespace Brarorix.Concept.Round.Inventory
{
    public interface IInventoryManager : IBean, IEventController<InventoryEventBase>
    {
        bool AvaibleToShoot();
        void DecreaseAmmo();

        void UseSlot(int slotIndex);
        void UseBonus(GoodsType goodType);

        void AddAmmo(int amount);

        long GetEquipedItemColldownEnd(int slotIndex);

        WeaponConfig GetCurrentWeaponConfig();
    }
}
