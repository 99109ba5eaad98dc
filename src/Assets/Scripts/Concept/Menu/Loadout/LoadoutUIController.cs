/*
 * Singleton controller behind the loadout screen, with a per-type slot index that the view turns
 * into its slots 0-3. On focus it repaints the weapon and consumable slots through the view, then
 * selects the remembered slot again. Clicking a slot sends that item's preview, name and power to
 * the view, or opens the matching shop if the slot is empty. The switch methods swap the two
 * equipped entries in the goods manager and repaint.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Menu.GunShop;
using Brarorix.Concept.Menu.Items;
using Brarorix.Concept.Menu.Upgrade;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Loadout
{
    [Singleton]
    public class LoadoutUIController : BaseUIController, ILoadoutUIController
    {
        [Inject] private ILoadoutView view;
        [Inject] private IGoodsManager goodsManager;
        [Inject] private IItemShopView itemShopView;
        [Inject] private IGunShopView gunShopView;
        [Inject] private IUpgradeView upgradeView;

        /// <summary>
        /// The remembered selection survives focus changes and goes back to weapon slot 0 in
        /// OnClose.
        /// </summary>
        private GoodsType currentGoodsType = GoodsType.EquipedWeapons;
        private int currentSlotIndex = 0;
        
        public override void OnFocus()
        {
            UpdateWeaponSlots();
            UpdateItemSlots();
            // If the remembered slot is now empty, this opens the gun shop or item shop instead of
            // showing a preview.
            ItemClicked(currentGoodsType, currentSlotIndex);
        }

        public override void OnFocusLost()
        {
            view.StopShowModelPreview();
        }

        public override void OnClose()
        {
            base.OnClose();
            currentGoodsType = GoodsType.EquipedWeapons;
            currentSlotIndex = 0;
        }

        public void ItemClicked(GoodsType itemType, int slotIndex)
        {
            currentGoodsType = itemType;
            currentSlotIndex = slotIndex;

            UnityEngine.GameObject modelPreview = null;
            string name = string.Empty;
            // -1 means no power value; the view hides the power label for -1, and consumables keep
            // it.
            int powerValue = -1;
            switch (itemType)
            {
                case GoodsType.EquipedWeapons:
                    // A null entry in the equipped array marks an empty slot.
                    WeaponConfig weaponConfig = goodsManager.GetEquippedWeapons()[slotIndex];
                    if (weaponConfig == null)
                    {
                        gunShopView.Open();
                        return;
                    }

                    modelPreview = weaponConfig.PreviewModel;
                    name = weaponConfig.NameKey;
                    // The cast to int drops any fraction of the power stat.
                    powerValue = (int) weaponConfig[WeaponStatType.Power];
                    break;
                case GoodsType.EquipedConsumables:
                    ItemConfig itemConfig = goodsManager.GetEquipedConsumables()[slotIndex];
                    if (itemConfig == null)
                    {
                        itemShopView.Open();
                        return;
                    }

                    modelPreview = itemConfig.ShopModel;
                    name = itemConfig.Name;
                    break;
            }

            // For any other goods type the view receives a null model, an empty name and -1.
            view.RepaintLoadoutItemPreview(modelPreview, name, powerValue);
        }

        public void WeaponSwitchClicked()
        {
            // The stored value is expected to hold at least two weapon ids. Slot 0 is read first
            // so the swap does not depend on whether the change writes into this same array. For
            // example, [7, 3] becomes slot 0 = 3, slot 1 = 7.
            int[] equipment = goodsManager.GetGoodsValue<int[]>(GoodsType.EquipedWeapons);
            int switchTo = equipment[0];
            goodsManager.ChangeEquipedWeapons(equipment[1], 0);
            goodsManager.ChangeEquipedWeapons(switchTo, 1);
            UpdateWeaponSlots();
        }

        public void ItemSwitchClicked()
        {
            GoodsType[] equipment = goodsManager.GetGoodsValue<GoodsType[]>(GoodsType.EquipedConsumables);
            GoodsType switchTo = equipment[0];
            goodsManager.ChangeEquipedConsumable(equipment[1], 0);
            goodsManager.ChangeEquipedConsumable(switchTo, 1);
            UpdateItemSlots();
        }

        private void UpdateWeaponSlots()
        {
            WeaponConfig[] weaponsConfigs = goodsManager.GetEquippedWeapons();
            for (int i = 0; i < weaponsConfigs.Length; i++)
            {
                WeaponConfig wc = weaponsConfigs[i];
                UnityEngine.Sprite icon = null;
                string name = string.Empty;
                if (wc != null)
                {
                    icon = wc.Sprite;
                    name = wc.NameKey;
                }

                // Weapons go to view slots 0 upward with count -1, so no count is shown.
                view.RepaintLoadoutItem(i, wc == null, icon, name, -1);
            }
        }

        private void UpdateItemSlots()
        {
            ItemConfig[] itemConfigs = goodsManager.GetEquipedConsumables();
            for (int i = 0; i < itemConfigs.Length; i++)
            {
                ItemConfig ic = itemConfigs[i];
                UnityEngine.Sprite icon = null;
                string name = string.Empty;
                int count = -1;
                if (ic != null)
                {
                    icon = ic.Icon;
                    name = ic.Name;
                    // The count is the owned amount of this item, read from goods by its item
                    // type.
                    count = goodsManager.GetGoodsValue<int>(ic.ItemType);
                }

                // The offset of 2 puts consumable slots on view slots 2 and 3.
                view.RepaintLoadoutItem(i + 2, ic == null, icon, name, count);
            }
        }
    }
}
