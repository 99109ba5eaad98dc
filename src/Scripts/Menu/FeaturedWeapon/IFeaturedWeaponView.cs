/*
 * Featured weapon view: prices arrive already formatted as strings with a gem-currency flag, a
 * preview GameObject is shown, and buy and weapon-type clicks pass through, the type here being a
 * plain int.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.FeaturedWeapon
{
    public interface IFeaturedWeaponView : IView, IBean
    {
        void SetPrice(string oldPiceValue, string newPiceValue, string discountValue, bool isGemCurrency);

        void ShowWeapon(GameObject previewModel);

        void BuyGunWithDiscount();

        void GunTypeButtonClick(int weaponType);
    }
}
