/*
 * A content panel that shows one discounted weapon with a live model preview. On open, it sets the
 * loadout view as the back target and asks the gun shop controller to set up the panel, which
 * SetPrice and ShowWeapon then fill. The model shown is kept, so the preview can stop when the
 * panel loses focus and start again when focus comes back. Close drops the model and stops the
 * preview. The buttons pass buying and detail requests to the controller, or open the gun shop on
 * a chosen category.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.ModelPreview;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Menu.BackButton;
using Brarorix.Concept.Menu.GunShop;
using Brarorix.Concept.Menu.Loadout;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.FeaturedWeapon
{
    public class FeaturedWeaponView : BaseView, IFeaturedWeaponView
    {
        [Inject]
        private IGunShopUIController controller;
        [Inject]
        private IModelPreviewManager modelPreviewManager;
        [Inject]
        private IGunShopView gunShopView;
        [Inject]
        private IBackButtonManager backButtonManager;
        [Inject]
        private ILoadoutView loadoutView;

        [SerializeField]
        private RectTransform gunPreviewRect;
        [SerializeField]
        private Text oldPriceText;
        [SerializeField]
        private Text newPriceText;
        [SerializeField]
        private Text discountText;
        [SerializeField]
        private Image currencyImage;
        [SerializeField]
        private Sprite goldSprite;
        [SerializeField]
        private Sprite gemSprite;
        [SerializeField]
        private RectTransform discountInformation;
        [SerializeField]
        private RectTransform soldLabel;

        /// <summary>
        /// This is the last model given to ShowWeapon, so OnFocus can restart the preview; Close
        /// sets it back to null.
        /// </summary>
        private GameObject currentPrewiewModel;

        #region public override methods

        public override IUIController GetCurrrentController()
        {
            return controller;
        }

        public override ViewType GetViewType()
        {
            return ViewType.Content;
        }

        public override void Open()
        {
            base.Open();
            backButtonManager.SetBackPanel(loadoutView);
            controller.InitFeaturedWeaponPanel();
        }

        public override void Close()
        {
            currentPrewiewModel = null;
            modelPreviewManager.StopShow();
            base.Close();
        }

        public override void OnFocus()
        {
            // If nothing has been shown since the last Close, this passes a null model to the
            // preview manager.
            modelPreviewManager.StartShow(currentPrewiewModel, gunPreviewRect);
            base.OnFocus();
        }

        public override void OnFocusLost()
        {
            modelPreviewManager.StopShow();
            base.OnFocusLost();
        }

        #endregion

        #region FeaturedWeaponPanel

        /// <summary>
        /// An empty discountValue swaps the discount block for the sold label: "" hides
        /// discountInformation and shows soldLabel, while any other text does the reverse.
        /// isGemCurrency picks the gem sprite; otherwise the gold sprite is used.
        /// </summary>
        public void SetPrice(string oldPiceValue, string newPiceValue, string discountValue, bool isGemCurrency)
        {
            oldPriceText.text = oldPiceValue;
            newPriceText.text = newPiceValue;
            discountText.text = discountValue;
            currencyImage.sprite = !isGemCurrency ? goldSprite : gemSprite;
            discountInformation.gameObject.SetActive(discountValue != string.Empty);
            soldLabel.gameObject.SetActive(discountValue == string.Empty);
        }

        public void ShowWeapon(GameObject previewModel)
        {
            currentPrewiewModel = previewModel;
            modelPreviewManager.StartShow(currentPrewiewModel,gunPreviewRect);
        }

        public void BuyGunWithDiscount()
        {
            controller.BuyGunWithDiscaunt();
        }

        /// <summary>
        /// The integer is cast straight to WeaponType, so it must match that enum's numeric values.
        /// </summary>
        public void GunTypeButtonClick(int weaponType)
        {
            gunShopView.OpenOnCategory((WeaponType)weaponType);
        }

        public void TapToDetailsButtonClick()
        {
            controller.TapToDetailsButtonClicked();
        }

        #endregion
    }
}
