/*
 * Inventory event types: each carries a typed Value that GetValue returns as object. The empty
 * subclasses give each event kind its own type, so cartridge and carried ammo events differ even
 * though both carry an int.
 */
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Weapons;

namespace Brarorix.Concept.Round.Inventory
{
    public abstract class InventoryEventBase : BaseEvent
    {
        public abstract object GetValue();
    }

    public class InventoryEvent<T1> : InventoryEventBase
    {
        public T1 Value;

        /// <summary>
        /// Value types such as int and GoodsType are boxed on return.
        /// </summary>
        public override object GetValue()
        {
            return Value;
        }
    }

    public class InventoryEventCartridgeAmmo : InventoryEvent<int>
    {
    }

    public class InventoryEventCarriedAmmo : InventoryEvent<int>
    {
    }

    public class InventoryEventChangeWeapon : InventoryEvent<WeaponConfig>
    {
    }

    public class InventoryEventItemUsed : InventoryEvent<GoodsType>
    {
    }
}
