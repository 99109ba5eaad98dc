/*
 * Runs the equip popup in two steps. A Display…Offer call records what is offered, marks it as a
 * weapon or a consumable, and repaints the view with the two equipped slots. A slot click then
 * equips the pending item into slot 0 or 1 through the goods manager and closes the view. OnClose
 * clears the pending state, so a slot click with no offer since the last close reaches the default
 * branch and throws.
 */
using System;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Goods;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Equip
{
    [Singleton]
	public class EquipUIController : BaseUIController, IEquipUIController
	{
		[Inject] private IEquipView view;

        [Inject] private IGoodsManager goodsManager;


        private GoodsType currentItemType;
        /// <summary>
        /// -1 means no weapon has been offered.
        /// </summary>
        private int currentWeaponId = -1;
        private GoodsType equipType;

        public override void OnClose()
        {
            base.OnClose();
            
            currentItemType = GoodsType.None;
            currentWeaponId = -1;
            equipType = GoodsType.None;
        }

        public void DisplayEquipWeaponOffer(int weaponId)
        {
            equipType = GoodsType.EquipedWeapons;
            currentWeaponId = weaponId;
            
            RepaintView(equipType);
        }

        public void DisplayEquipItemOffer(GoodsType itemType)
        {
            equipType = GoodsType.EquipedConsumables;
            currentItemType = itemType;
            
            RepaintView(equipType);
        }

        public void EquipInFirstSlotClicked()
        {
            ProceedEquip(equipType, 0);
        }

        public void EquipInSecondSlotClicked()
        {
            ProceedEquip(equipType, 1);
        }

        private void RepaintView(GoodsType type)
        {
            UnityEngine.Sprite firstSprite = null;
            UnityEngine.Sprite secondSprite = null;
            bool isWeapon = false;
            switch (type)
            {
                case GoodsType.EquipedWeapons:
                    var equipedWeapons = goodsManager.GetEquippedWeapons();
                    // Assumes at least two equipped slots; a null entry is an empty slot and
                    // leaves its sprite null.
                    var firstWeapon = equipedWeapons[0];
                    var secondWeapon = equipedWeapons[1];

                    if (firstWeapon != null)
                    {
                        firstSprite = firstWeapon.Sprite;
                    }
                    
                    if (secondWeapon != null)
                    {
                        secondSprite = secondWeapon.Sprite;
                    }

                    // Only the weapon case sets this, and it switches the description text in the
                    // view.
                    isWeapon = true;
                    break;
                case GoodsType.EquipedConsumables:
                    var equipedItems = goodsManager.GetEquipedConsumables();
                    var firstConsumable = equipedItems[0];
                    var secondConsumable = equipedItems[1];

                    if (firstConsumable != null)
                    {
                        firstSprite = firstConsumable.Icon;
                    }
                    if (secondConsumable != null)
                    {
                        secondSprite = secondConsumable.Icon;
                    }

                    break;
                default:
                    throw new Exception(string.Format("Unhandled equip type '{0}'", type));
            }

            view.ReapaintFirstItem(firstSprite);
            view.RepaintSecondItem(secondSprite);
            view.ChangeDescriptionText(isWeapon);
        }

        private void ProceedEquip(GoodsType type, int slotIndex)
        {
            switch (type)
            {
                case GoodsType.EquipedWeapons:
                    // Weapons are identified by id and consumables by goods type, so each case
                    // reads its own pending field.
                    goodsManager.ChangeEquipedWeapons(currentWeaponId, slotIndex);
                    break;
                case GoodsType.EquipedConsumables:
                    goodsManager.ChangeEquipedConsumable(currentItemType, slotIndex);
                    break;
                default:
                    throw new Exception(string.Format("Unhandled equip type '{0}'", type));
            }
            
            // The view closes after an equip of either kind; an unhandled type throws before
            // reaching this line.
            view.Close();
        }
	}
}
