/*
 * Shows the current weapon's ammo as text in the form cartridge / carried, for example 12 / 90. It
 * paints once after injection, then repaints whenever the inventory reports a cartridge ammo,
 * carried ammo or weapon change. The text is written only when either number differs from what is
 * on screen.
 */
using System.Text;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Round.Inventory;
using Brarorix.Concept.Common;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Round.GameUI.Displays
{
    public class BulletsDisplay : MonoBehaviour, IPostResolved
    {
        private Text text;
        
        [Inject] private IInventoryManager inventoryManager;
        private readonly StringBuilder messageBuilder = new StringBuilder();

        /// <summary>
        /// -1 differs from any zero or positive count, so the first refresh always writes the text.
        /// </summary>
        private float displayedCatridgeAmmo = -1;
        private float displayedCarriedAmmo = -1;

        public void PostResolved()
        {
            text = GetComponent<Text>();
            
            // Paints before subscribing so the text is right even if no event ever arrives.
            OnBulletChange();
            
            inventoryManager.AddListener(new InventoryEventCartridgeAmmo(), baseEvent => OnBulletChange(), EventContextType.Scene);
            inventoryManager.AddListener(new InventoryEventCarriedAmmo(), baseEvent => OnBulletChange(), EventContextType.Scene);
            inventoryManager.AddListener(new InventoryEventChangeWeapon(), baseEvent => OnBulletChange(), EventContextType.Scene);
        }

        private void OnBulletChange()
        {
            var config = inventoryManager.GetCurrentWeaponConfig();
            int carrtridgeAmmo = config.CartrigeAmmo;
            int carriedAmmo = config.CarriedAmmo;
            
            if (displayedCarriedAmmo != carriedAmmo || displayedCatridgeAmmo != carrtridgeAmmo)
            {
                // Empties the one builder reused across refreshes before the new numbers are
                // appended.
                messageBuilder.Remove(0,messageBuilder.Length);
                messageBuilder.Append(carrtridgeAmmo).Append(" / ").Append(carriedAmmo);
                
                text.text = messageBuilder.ToString();
                
                displayedCarriedAmmo = carriedAmmo;
                displayedCatridgeAmmo = carrtridgeAmmo;
            }
        }
    }
}
