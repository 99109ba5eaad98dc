/*
 * Refills ammunition. UseItem plays a sound, looks up the bought configuration for the current
 * weapon's ID and adds half of its CarriedAmmo.
 */
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Sound;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Inventory.UsableItems
{
    public class UsableAmmoBag : MonoBehaviour, IUsableItem
    {
        private int amount;

        private IInventoryManager inventoryManager;
        private ISoundManager soundManager;
        private IGoodsManager goodsManager;

        public void InitItem(InjectroContext context)
        {
            inventoryManager = context.GetBean<IInventoryManager>();
            soundManager = context.GetBean<ISoundManager>();
            goodsManager = context.GetBean<IGoodsManager>();
        }

        public GoodsType GetItemType()
        {
            return GoodsType.AmmoBag;
        }

        public void UseItem()
        {
            soundManager.Play("Item/AmmoBag");
            // Integer division rounds down, so a CarriedAmmo of 45 adds 22 and a value of 1 adds
            // nothing.
            amount = goodsManager.GetBoughtWeaponConfig(inventoryManager.GetCurrentWeaponConfig().ID).CarriedAmmo / 2;
            inventoryManager.AddAmmo(amount);
        }
    }
}
