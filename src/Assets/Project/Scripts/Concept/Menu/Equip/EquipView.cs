/*
 * A pop-up that offers to equip a weapon or a consumable into one of two slots. Each open method
 * first opens the view, which also shows the ad banner, and then asks the injected equip
 * controller to fill the offer. The controller works the panel back through the IEquipView
 * methods, such as the slot repaints and the description switch. A slot click reports the choice
 * to the controller and then closes the pop-up, and closing hides the banner again.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Ads;
using Brarorix.Concept.Global.Goods;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Equip
{
    public class EquipView : BaseView, IEquipView
    {
        public Image Item1Image;
        public Image Item1EmptyImage;
        public Image Item2Image;
        public Image Item2EmptyImage;

        public Text EquipWeaponText;
        public Text EquipItemText;

        [Inject]
        private IEquipUIController controller;

        [Inject]
        private IAdsManager adsManager;


        /// <summary>
        /// The view is opened before the controller is asked for the offer, so the panel is active
        /// when the controller updates it through the IEquipView methods.
        /// </summary>
        public void OpenForWeapon(int weaponID)
        {
            Open();
            controller.DisplayEquipWeaponOffer(weaponID);
        }

        public void OpenWeaponEquipOffer(int weaponID)
        {
            Open();
            controller.DisplayEquipWeaponOffer(weaponID);
        }

        public void OpenItemEquipOffer(GoodsType itemType)
        {
            Open();
            controller.DisplayEquipItemOffer(itemType);
        }

        /// <summary>
        /// The controller hears of the choice before the pop-up closes; in the integration test,
        /// the first slot maps to index 0 and the second to index 1.
        /// </summary>
        public void Item1Click()
        {
            controller.EquipInFirstSlotClicked();
            Close();
        }

        public void Item2Click()
        {
            controller.EquipInSecondSlotClicked();
            Close();
        }

        public void CloseButtonClick()
        {
            Close();
        }

        #region base implementation

        public override IUIController GetCurrrentController()
        {
            return controller;
        }

        public override ViewType GetViewType()
        {
            return ViewType.PopUp;
        }

        public override void Open()
        {
            base.Open();
            // The banner shows only while this pop-up is open; Close turns it off before the base
            // close runs.
            adsManager.ToggleBanner(true);
        }

        public override void Close()
        {
            adsManager.ToggleBanner(false);
            base.Close();
        }

        #endregion

        #region IEquipView

        /// <summary>
        /// A null sprite marks an empty slot: the item image is hidden and its placeholder is
        /// shown, so exactly one of the two is active.
        /// </summary>
        public void ReapaintFirstItem(Sprite sprite)
        {
            Item1Image.gameObject.SetActive(sprite != null);
            Item1EmptyImage.gameObject.SetActive(sprite == null);
            Item1Image.sprite = sprite;
        }

        public void RepaintSecondItem(Sprite sprite)
        {
            Item2Image.gameObject.SetActive(sprite != null);
            Item2EmptyImage.gameObject.SetActive(sprite == null);
            Item2Image.sprite = sprite;
        }

        /// <summary>
        /// Exactly one of the two prepared texts is visible: the weapon text when isWeapon is true,
        /// and the item text otherwise.
        /// </summary>
        public void ChangeDescriptionText(bool isWeapon)
        {
            EquipWeaponText.gameObject.SetActive(isWeapon);
            EquipItemText.gameObject.SetActive(!isWeapon);
        }

        #endregion
    }
}
