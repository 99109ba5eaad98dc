/*
 * Content view for the loadout screen, made of four equipment buttons (slots 0-1 weapons, 2-3
 * consumables), a model preview with a name and power, an upgrade-or-buy button, and "new"
 * highlighters on the bottom buttons. currentSelectedIndex tracks the selection. Slot clicks pass
 * through to the controller with a per-type index, and the controller paints back through
 * RepaintLoadoutItem and RepaintLoadoutItemPreview. When nothing is selected, the first filled
 * slot that gets repainted selects itself. Closing clears the highlighters, the slots, the
 * selection and the preview.
 */
using System.Collections.Generic;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.ModelPreview;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Menu.BackButton;
using Brarorix.Concept.Menu.FeaturedWeapon;
using Brarorix.Concept.Menu.Home;
using Brarorix.Concept.Menu.Items;
using Brarorix.Concept.Menu.Missions;
using Brarorix.Concept.Menu.Upgrade;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Loadout
{
    public class LoadoutView : BaseView, ILoadoutView
    {
        /// <summary>
        /// The order of these four fields sets the slot indices used in equipmentButtons.
        /// </summary>
        [Header("Equipment buttons")] [Space]
        public EquipmentButtonInfo WeaponSlot1;

        public EquipmentButtonInfo WeaponSlot2;
        public EquipmentButtonInfo ItemSlot1;
        public EquipmentButtonInfo ItemSlot2;

        [Header("Current item title")] [Space]
        public Text CurrentItemName;

        public GameObject Power;
        public Text PowerValue;

        [Header("Preview panel")] [Space]
        public RectTransform PreviewPanel;

        [Header("Upgrade button")] [Space]
        public GameObject UpgradeOrShopButton;

        public Text UpgradeOrShopButtonText;

        [Header("Bottom panel highlighters")] [Space]
        public GameObject ItemsNewhighlighter;

        public GameObject ArsenalNewhighlighter;
        public GameObject UpgradesNewhighlighter;
        public GameObject MissionsNewhighlighter;

        [Inject] private Brarorix.Concept.Global.Localization.ILocalizationManager localizationManager;
        [Inject] private ILoadoutUIController loadoutUIController;
        [Inject] private IMissionsView missionsView;
        [Inject] private IItemShopView itemShopView;
        [Inject] private IUpgradeView upgradesView;
        [Inject] private IFeaturedWeaponView featuredWeaponView;
        [Inject] private IModelPreviewManager modelPreviewManager;

        [Inject] private IBackButtonManager backButtonManager;
        [Inject] private IHomeView homeView;

        /// <summary>
        /// List index is the slot index 0-3; it is built in PostResolved, and ClearEverything and
        /// RepaintLoadoutItem need it.
        /// </summary>
        private List<EquipmentButtonInfo> equipmentButtons;

        /// <summary>
        /// -1 means no slot is selected.
        /// </summary>
        private int currentSelectedIndex = -1;

        public override void PostResolved()
        {
            base.PostResolved();

            equipmentButtons = new List<EquipmentButtonInfo>
            {
                WeaponSlot1,
                WeaponSlot2,
                ItemSlot1,
                ItemSlot2
            };

            for (int i = 0; i < equipmentButtons.Count; i++)
            {
                EquipmentButtonInfo info = equipmentButtons[i];
                info.SetSelected(false);
            }

            // Runs once the list exists, so every slot starts empty with nothing selected.
            ClearEverything();
        }

        public override void Open()
        {
            base.Open();

            // The back button leads to the home view while the loadout is open.
            backButtonManager.SetBackPanel(homeView);
        }

        public override void Close()
        {
            ClearEverything();

            base.Close();
        }

        public override IUIController GetCurrrentController()
        {
            return loadoutUIController;
        }

        public override ViewType GetViewType()
        {
            return ViewType.Content;
        }

        public void SlotClick(int slotIndex)
        {
            SetSelectedSlot(slotIndex);
            // View slots map to per-type indices: for example, slot 3 becomes consumable index 1.
            // The button label is set after the controller call, and other indices only change the
            // selection.
            switch (slotIndex)
            {
                case 0:
                case 1:
                    loadoutUIController.ItemClicked(GoodsType.EquipedWeapons, slotIndex);
                    UpgradeOrShopButtonText.text = localizationManager.Translate("UPGRADE");
                    break;
                case 2:
                case 3:
                    loadoutUIController.ItemClicked(GoodsType.EquipedConsumables, slotIndex - 2);
                    UpgradeOrShopButtonText.text = localizationManager.Translate("BUY");
                    break;
            }
        }

        public void SwitchWeaponsClick()
        {
            loadoutUIController.WeaponSwitchClicked();
            // After the swap, the selection follows the same item to its other slot.
            UpdateSelectedSlotAfterSwitch(true);
        }

        public void SwitchItemsClick()
        {
            loadoutUIController.ItemSwitchClicked();
            UpdateSelectedSlotAfterSwitch(false);
        }

        public void UpgradeButtonClicked()
        {
            // Does nothing while no slot is selected.
            if (currentSelectedIndex < 0) return;
            if (currentSelectedIndex <= 1)
            {
                upgradesView.OpenOnEquipedSlot(currentSelectedIndex);
            }
            else
            {
                itemShopView.OpenOnEquipedSlot(currentSelectedIndex - 2);
            }
        }

        public void RepaintLoadoutItem(int slotIndex, bool isEmpty, Sprite icon, string itemName, int count)
        {
            // slotIndex must be 0-3; weapon repaints pass 0-1 and consumable repaints pass 2-3.
            EquipmentButtonInfo info = equipmentButtons[slotIndex];
            if (isEmpty)
            {
                info.SetEmpty();
            }
            else
            {
                string translatedItemName = localizationManager.Translate(itemName);
                info.SetItem(icon, translatedItemName, count);
                // This nested SlotClick calls back into the controller's ItemClicked and repaints
                // the preview. For example, after Close has reset the selection, the first filled
                // slot repainted on focus becomes selected.
                if (currentSelectedIndex == -1)
                    SlotClick(slotIndex);
            }
        }

        public void RepaintLoadoutItemPreview(GameObject modelPreview, string itemName, int power)
        {
            CurrentItemName.text = localizationManager.Translate(itemName);
            // A power of -1 hides both the label and the value, although the text is still
            // written.
            Power.SetActive(power != -1);
            PowerValue.gameObject.SetActive(power != -1);
            PowerValue.text = power.ToString();

            modelPreviewManager.StartShow(modelPreview, PreviewPanel);
        }

        /// <summary>
        /// These highlighters are only switched off again in ClearEverything.
        /// </summary>
        public void SetItemsNew()
        {
            ItemsNewhighlighter.SetActive(true);
        }
        
        public void SetArsenalNew()
        {
            ArsenalNewhighlighter.SetActive(true);
        }

        public void SetUpgradesNew()
        {
            UpgradesNewhighlighter.SetActive(true);
        }
        
        public void SetMissionsNew()
        {
            MissionsNewhighlighter.SetActive(true);
        }

        public void StopShowModelPreview()
        {
            modelPreviewManager.StopShow();
        }
        
        public void ItemsButtonClicked()
        {
            itemShopView.Open();
        }
        
        public void ArsenalButtonClicked()
        {
            featuredWeaponView.Open();
        }
        
        public void UpgradesButtonClicked()
        {
            upgradesView.Open();
        }
        
        public void MissionsButtonClicked()
        {
            missionsView.Open();
        }

        private void SetSelectedSlot(int index)
        {
            // The previous slot is deselected first so that only one slot shows as selected.
            if (currentSelectedIndex != -1)
                equipmentButtons[currentSelectedIndex].SetSelected(false);
            equipmentButtons[index].SetSelected(true);
            currentSelectedIndex = index;
            // Each slot's NeedUpgradeButton flag decides whether the upgrade or shop button is
            // visible.
            UpgradeOrShopButton.SetActive(equipmentButtons[index].NeedUpgradeButton);
        }

        private void UpdateSelectedSlotAfterSwitch(bool switchWeapon)
        {
            // Returns when the switch does not concern the current selection. An item switch also
            // returns when nothing is selected (-1 < 2). A weapon switch with nothing selected
            // continues with newIndex 0 and selects slot 0.
            if (switchWeapon && currentSelectedIndex > 1 || !switchWeapon && currentSelectedIndex < 2) return;
            int newIndex = 0;
            switch (currentSelectedIndex)
            {
                case 0:
                    newIndex = 1;
                    break;
                case 1:
                    newIndex = 0;
                    break;
                case 2:
                    newIndex = 3;
                    break;
                case 3:
                    newIndex = 2;
                    break;
            }

            SlotClick(newIndex);
        }

        private void ClearEverything()
        {
            ItemsNewhighlighter.SetActive(false);
            ArsenalNewhighlighter.SetActive(false);
            UpgradesNewhighlighter.SetActive(false);
            MissionsNewhighlighter.SetActive(false);
            
            // Slots are emptied first, then deselected, before the selection index is reset.
            equipmentButtons.ForEach(item => item.SetEmpty());
            equipmentButtons.ForEach(item => item.SetSelected(false));
            currentSelectedIndex = -1;
            
            modelPreviewManager.StopShow();
        }
    }

    /// <summary>
    /// Inspector-edited set of references and styling for one equipment slot button.
    /// </summary>
    [System.Serializable]
    public class EquipmentButtonInfo
    {
        public Button ButtonComponent;
        public RectTransform FilledPanel;
        public RectTransform EmptyPanel;
        public Image BackgroundImage;
        public Image SelectedMarkImage;
        public Image ItemImage;
        public Text ItemName;
        public Text ItemCount;
        public Sprite SelectedBackground;
        public Sprite DeselectedBackground;
        public Color SelectedTextColor;
        public Color DeselectedTextColor;
        public bool NeedUpgradeButton;

        public void SetEmpty()
        {
            FilledPanel.gameObject.SetActive(false);
            EmptyPanel.gameObject.SetActive(true);
        }

        public void SetItem(Sprite sprite, string name, int itemCount = -1)
        {
            ItemImage.sprite = sprite;
            ItemName.text = name;
            FilledPanel.gameObject.SetActive(true);
            EmptyPanel.gameObject.SetActive(false);
            // A negative count shows no text, which is how the -1 passed for weapons hides the
            // count.
            ItemCount.text = itemCount < 0 ? string.Empty : itemCount.ToString();
        }

        public void SetSelected(bool isSelected)
        {
            SelectedMarkImage.gameObject.SetActive(isSelected);
            // Selection swaps the background sprite and the colour of both the name and count
            // texts.
            BackgroundImage.sprite = isSelected ? SelectedBackground : DeselectedBackground;
            ItemCount.color = isSelected ? SelectedTextColor : DeselectedTextColor;
            ItemName.color = isSelected ? SelectedTextColor : DeselectedTextColor;
        }
    }
}
