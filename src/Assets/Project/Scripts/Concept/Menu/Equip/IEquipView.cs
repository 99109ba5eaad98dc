/*
 * The contract the equip controller uses to drive the equip pop-up: opening for a weapon ID or an
 * item type, repainting both slot sprites and picking the description text.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Goods;
using UnityEngine;

namespace Brarorix.Concept.Menu.Equip
{
    public interface IEquipView : IView
    {
        void OpenForWeapon(int weaponID);

        void OpenWeaponEquipOffer(int weaponID);

        void OpenItemEquipOffer(GoodsType itemType);

        void ReapaintFirstItem(Sprite sprite);

        void RepaintSecondItem(Sprite sprite);

        void ChangeDescriptionText(bool isWeapon);
    }
}
