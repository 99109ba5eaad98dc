/*
 * Shows the current weapon's sprite in an Image, set once after injection and replaced on each
 * weapon change event.
 */
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Round.Inventory;
using Brarorix.Concept.Common;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Round.GameUI.Displays
{
    public class WeaponDisplay : MonoBehaviour, IPostResolved
    {
        [Inject] private IInventoryManager inventoryManager;
        
        private Image weaponImage;

        public void PostResolved()
        {
            weaponImage = GetComponent<Image>();
            
            WeaponChange(inventoryManager.GetCurrentWeaponConfig());
            
            // The event's value is cast to WeaponConfig, so a weapon change event must carry the
            // new weapon's config.
            inventoryManager.AddListener(new InventoryEventChangeWeapon(), changeWeapon => WeaponChange((WeaponConfig)changeWeapon.GetValue()), EventContextType.Scene);
        }

        private void WeaponChange(WeaponConfig weaponConfig)
        {
            Debug.Log("====> WeaponDisplay.WeaponChange");
            weaponImage.sprite = weaponConfig.Sprite;
        }
    }
}
