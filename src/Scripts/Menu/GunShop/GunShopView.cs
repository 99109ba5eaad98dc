/*
 * A Unity UI view for a weapon shop that forwards every button click to an injected controller and
 * repaints itself when its IGunShopView methods are called. Each of the three open methods opens
 * the base view, points the back button at the loadout view and binds the category buttons. It
 * then asks the controller to initialise on the pistol category, a given category or a given
 * weapon. Weapon tiles are pooled ViewGunContainer instances held in gunContainers, which are
 * resized to the list length before their content is filled. The selected weapon's preview model
 * is stored so it is shown only while the view has focus: SetSelectedGun shows it at once if
 * focused, OnFocus shows the stored model, and losing focus or closing stops the preview.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Global.ModelPreview;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Menu.BackButton;
using Brarorix.Concept.Menu.Loadout;
using Brarorix.Concept.Menu.Upgrade;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.GunShop

{
    public class GunShopView : BaseView, IGunShopView
    {
        //references

        [Inject]
        private IGunShopUIController controller;

        [Inject]
        private IPoolManager poolManager;

        [Inject]
        private ILocalizationManager localizationManager;

        [Inject]
        private IModelPreviewManager modelPreviewManager;

        [Inject]
        private IBackButtonManager backButtonManager;

        /// <summary>
        /// Set as the back panel on every open, so the back button returns to the loadout screen.
        /// </summary>
        [Inject]
        private ILoadoutView loadoutView;

        //fields

        [SerializeField]
        private RectTransform gunPreviewRect;

        [SerializeField]
        private Text gunNameText;

        [SerializeField]
        private Text equippedText;

        [SerializeField]
        WeaponStatsBlockUIHelper StatsHelper;

        /// <summary>
        /// Frame sprites shared by all category buttons and handed to each one in
        /// InitButtonContainers; icon sprites are per button.
        /// </summary>
        [Header("Type buttons")]
        [SerializeField]
        [Space]
        private Sprite spriteSelectedFrame;

        [SerializeField]
        private Sprite spriteDeselectedFrame;

        [SerializeField]
        private TypeButtonVewContainer[] typeButtonVewContainers;


        [Header("Price buttons")]
        [SerializeField]
        [Space]
        private Text gemPriceText;

        [SerializeField]
        private Text goldPriceText;

        [SerializeField]
        private Button gemBuyButton;

        [SerializeField]
        private Button goldBuyButton;

        [SerializeField]
        private Button useButton;

        [SerializeField]
        private Text useButtonEquipText;

        [SerializeField]
        private Text useButtonUpgradeText;


        [Header("Gun container links")]
        [SerializeField]
        [Space]
        private ViewGunContainer viewGunContainerPrefab;

        [SerializeField]
        private Transform gunContainerPlace;

        //internal state

        private List<ViewGunContainer> gunContainers = new List<ViewGunContainer>();

        /// <summary>
        /// Model of the last weapon passed to SetSelectedGun, kept so OnFocus can restart the
        /// preview; Close sets it to null.
        /// </summary>
        private GameObject currentPrewiewModel;

        /// <summary>
        /// True between OnFocus and OnFocusLost; decides whether SetSelectedGun starts the preview
        /// immediately or leaves it for OnFocus.
        /// </summary>
        private bool inFocus;

        #region View Interface Implementation

        public override void Open()
        {
            base.Open();
            backButtonManager.SetBackPanel(loadoutView);
            // Runs on every open; Init removes old listeners first, so reopening does not stack
            // click handlers.
            InitButtonContainers();
            // Plain Open starts on the pistol category.
            controller.InitGunShopPanel(WeaponType.Pistol);
        }

        public void OpenOnCategory(WeaponType type)
        {
            base.Open();
            backButtonManager.SetBackPanel(loadoutView);
            InitButtonContainers();
            controller.InitGunShopPanel(type);
        }

        public void OpenOnWeapon(int weaponID)
        {
            base.Open();
            backButtonManager.SetBackPanel(loadoutView);
            InitButtonContainers();
            controller.InitGunShopPanel(weaponID);
        }

        public void InitButtonContainers()
        {
            foreach (var typeButtonVewContainer in typeButtonVewContainers)
            {
                typeButtonVewContainer.Init(GunTypeButtonClick, spriteSelectedFrame, spriteDeselectedFrame);
            }
        }

        public override void Close()
        {
            // Cleared before stopping the preview, so a later OnFocus passes null to StartShow
            // unless SetSelectedGun has run again.
            currentPrewiewModel = null;
            modelPreviewManager.StopShow();
            base.Close();
        }

        public override void OnFocus()
        {
            inFocus = true;
            modelPreviewManager.StartShow(currentPrewiewModel, gunPreviewRect);
            base.OnFocus();
        }

        public override void OnFocusLost()
        {
            inFocus = false;
            modelPreviewManager.StopShow();
            base.OnFocusLost();
        }

        #endregion

        #region Event Handlers

        public void GunTypeButtonClick(WeaponType gunType)
        {
            controller.GunTypeButtonClicked(gunType);
        }

        public void BuyForGemButtonClick()
        {
            controller.BuyForGemButtonClicked();
        }

        public void BuyForGoldButtonClick()
        {
            controller.BuyForGoldButtonClicked();
        }

        public void UseButtonClick()
        {
            controller.UseButtonClicked();
        }

        #endregion

        #region IGunShopView Implementation

        public override IUIController GetCurrrentController()
        {
            return controller;
        }
        
        public override ViewType GetViewType()
        {
            return ViewType.Content;
        }

        public void RepaintChoiceGunPanelView(List<WeaponConfig> weaponConfigs)
        {
            // A null list is treated as empty, and every tile goes back to the pool.
            if (weaponConfigs == null)
            {
                ResizeViewGunContainers(0);
                return;
            }

            // Resizing must come first: the content update walks gunContainers by index and reads
            // weaponConfigs at the same index, so equal counts keep both in range.
            ResizeViewGunContainers(weaponConfigs.Count);
            UpdateContentViewGunContainers(weaponConfigs);
        }

        public void SetEquippedGuns(WeaponConfig[] equippedIDs)
        {
            foreach (var container in gunContainers)
            {
                // Null entries in the equipped array are skipped; a tile is marked if any equipped
                // weapon has its ID. For example, equipped {null, ID 4} lights only the tile whose
                // CurrentGunID is 4.
                container.EquppedImage.gameObject.SetActive(
                    equippedIDs.Any(w => w != null && w.ID == container.CurrentGunID));
            }
        }

        public void SetSelectedGun(WeaponConfig currentConfig, WeaponConfig maxUpgradeWeaponConfig,
            bool isBought, bool isEquiped)

        {
            gunNameText.text = localizationManager.Translate(currentConfig.NameKey);

            foreach (var container in gunContainers)
            {
                // Exactly the tiles whose ID matches the selected config get the selection mark;
                // all others are cleared.
                container.SelectedImage.gameObject.SetActive(currentConfig.ID == container.CurrentGunID);
            }

            StatsHelper.UpdateStats(currentConfig, maxUpgradeWeaponConfig);

            // Stored even when unfocused, so the model appears as soon as the view regains focus.
            currentPrewiewModel = currentConfig.PreviewModel;
            if (inFocus)
            {
                modelPreviewManager.StartShow(currentPrewiewModel, gunPreviewRect);
            }

            if (isBought)
            {
                // -1 is not greater than 1, so SetPrice hides both buy buttons for an owned
                // weapon.
                SetPrice(-1, -1);
            }
            else
            {
                SetPrice(currentConfig.GemPrice, currentConfig.GoldPrice);
            }


            equippedText.gameObject.SetActive(isEquiped);
            // The use button appears only for bought weapons; its label reads as equip while the
            // weapon is not equipped and as upgrade once it is.
            useButton.gameObject.SetActive(isBought);

            useButtonEquipText.gameObject.SetActive(!isEquiped);
            useButtonUpgradeText.gameObject.SetActive(isEquiped);
        }

        public void RepaintChoiceGunTypePanel(WeaponType currentWeaponType, Dictionary<WeaponType,string> counts)
        {
            foreach (var typeButtonVewContainer in typeButtonVewContainers)
            {
                // Categories missing from counts keep their previous count text, but every button
                // still has its selected state refreshed.
                if (counts.ContainsKey(typeButtonVewContainer.CurrentWeaponType))
                {
                    typeButtonVewContainer.CounText.text = counts[typeButtonVewContainer.CurrentWeaponType];
                }
                
                typeButtonVewContainer.SetSelectedState(currentWeaponType == typeButtonVewContainer.CurrentWeaponType);
            }
        }

        public void UpdateWeaponStatsLimits(WeaponStat[] limits)
        {
            StatsHelper.UpdateStatsLimits(limits);
        }
        #endregion
        
        #region Privates
        
        /// <summary>
        /// Both price texts are written even when hidden. Each buy button's parent shows only when
        /// its price is above 1. For example, gem 0 and gold 500 leaves only the gold button
        /// visible, and a price of exactly 1 is hidden too.
        /// </summary>
        void SetPrice(float gemPrice, float goldPrice)
        {
            gemPriceText.text = gemPrice.ToString();
            goldPriceText.text = goldPrice.ToString();
            gemBuyButton.transform.parent.gameObject.SetActive(gemPrice > 1);
            goldBuyButton.transform.parent.gameObject.SetActive(goldPrice > 1);
        }

        private void ResizeViewGunContainers(int size)
        {
            // Example: with 5 tiles and size 3, the difference is -2, so two tiles are returned
            // from the front; with size 7 it is 2, and two are taken from the pool.
            int difference = size - gunContainers.Count;

            if (difference == 0)
                return;

            if (difference > 0)
            {
                for (int i = 0; i < difference; i++)
                {
                    // A pooled tile may come from elsewhere, so it is reparented and its local
                    // scale and position are reset before being added.
                    var gunContainer = poolManager.GetFromPool<ViewGunContainer>(viewGunContainerPrefab);
                    gunContainer.transform.SetParent(gunContainerPlace);
                    gunContainer.transform.localScale = Vector3.one;
                    gunContainer.transform.localPosition = Vector3.zero;
                    gunContainers.Add(gunContainer);
                }
            }
            else
            {
                for (int i = 0; i < -difference; i++)
                {
                    // Stops early if the list empties before the requested number of removals.
                    if (gunContainers.Count <= 0)
                        break;

                    // Tiles are removed from the front; the tiles that remain are reused, and all
                    // their content is overwritten afterwards.
                    poolManager.ReturnToPool(gunContainers[0]);
                    gunContainers.RemoveAt(0);
                }
            }
        }

        private void UpdateContentViewGunContainers(List<WeaponConfig> weaponConfigs)
        {
            for (var index = 0; index < gunContainers.Count; index++)
            {
                var container = gunContainers[index];
                var config = weaponConfigs[index];
                // Equipped and selected marks are reset here, so SetEquippedGuns and
                // SetSelectedGun must run after a repaint to show them again.
                container.EquppedImage.gameObject.SetActive(false);
                container.CurrentGunID = config.ID;

                container.SelectedImage.gameObject.SetActive(false);
                container.GunImage.sprite = config.Sprite;

                // Assigned rather than added, so a reused tile replaces any handler it had before.
                container.OnClick = controller.GunButtonClicked;
            }
        }

        #endregion
        
        /// <summary>
        /// Per-category button data set in the inspector; the frame sprites come from the view
        /// through Init.
        /// </summary>
        [Serializable]
        private class TypeButtonVewContainer
        {
            public Button MainButton;
            public WeaponType CurrentWeaponType;
            public Text CounText;
            public Image FrameImage;
            public Image IconImage;
            public Sprite SpriteSelectedIcon;
            public Sprite SpriteDeselectedIcon;

            private Sprite spriteSelectedFrame;
            private Sprite spriteDeselectedFrame;
            
            /// <summary>
            /// The lambda reads CurrentWeaponType when the button is clicked, not when it is bound.
            /// </summary>
            public void Init(Action<WeaponType> onClickAction, Sprite selectedFrame, Sprite deselectedFrame)
            {
                spriteSelectedFrame = selectedFrame;
                spriteDeselectedFrame = deselectedFrame;
                MainButton.onClick.RemoveAllListeners();
                MainButton.onClick.AddListener(() => { onClickAction.Invoke(CurrentWeaponType); });
            }

            /// <summary>
            /// Swaps both the frame and the icon sprite together for the chosen state.
            /// </summary>
            public void SetSelectedState(bool selected)
            {
                if (selected)
                {
                    SetSelectedState();
                }
                else
                {
                    SetDeselectState();
                }
            }
            
            private void SetSelectedState()
            {
                FrameImage.sprite = spriteSelectedFrame;
                IconImage.sprite = SpriteSelectedIcon;
            }

            private void SetDeselectState()
            {
                FrameImage.sprite = spriteDeselectedFrame;
                IconImage.sprite = SpriteDeselectedIcon;
            }
        }
    }
}
