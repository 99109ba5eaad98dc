/*
 * Drives the weapon upgrade screen. Button handlers only forward to the injected gun-shop
 * controller, and the controller calls the Update methods back to fill the weapon list, stats,
 * upgrade levels, price buttons and 3D preview. Each Open variant sets the loadout view as the
 * back target, binds every upgrade helper to its index, and then asks the controller to fill the
 * panel for a weapon ID (-1 in plain Open) or for a loadout slot. The preview model is remembered
 * so it can be shown again when focus returns, and it is dropped on close.
 */
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global.ModelPreview;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Menu.BackButton;
using Brarorix.Concept.Menu.GunShop;
using Brarorix.Concept.Menu.Loadout;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Upgrade
{
    public class UpgradeView : BaseView, IUpgradeView
    {
        [Inject]
        private IGunShopUIController controller;

        [Inject]
        private IPoolManager poolManager;

        [Inject]
        private IModelPreviewManager modelPreviewManager;

        [Inject]
        private IBackButtonManager backButtonManager;

        [Inject]
        private ILoadoutView loadoutView;

        [SerializeField]
        private RectTransform weaponListPlaceholder;

        [SerializeField]
        private WeaponUIItem weaponItemPrefab;

        [SerializeField]
        private WeaponStatsBlockUIHelper statsBlockHelper;

        [SerializeField]
        private WeaponUpgradeUIHelper[] weaponUpgradeUiHelpers;

        [SerializeField]
        private UpgradeControlsUIHelper upgradeForCoinsHelper;

        [SerializeField]
        private UpgradeControlsUIHelper upgradeForGemsHelper;

        [SerializeField]
        private UpgradeControlsUIHelper skipUpgradeHelper;

        [SerializeField]
        private Text weaponName;

        [SerializeField]
        private Button equipButton;

        [SerializeField]
        private Text equipText;

        [SerializeField]
        private RectTransform gunPreviewRect;

        /// <summary>
        /// Last preview model sent by the controller; OnFocus shows it again after focus is lost.
        /// </summary>
        private GameObject currentPrewiewModel;
        private List<WeaponUIItem> weaponList = new List<WeaponUIItem>();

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
            // Each helper gets its index before the controller is asked to fill the panel.
            for (int i = 0; i < weaponUpgradeUiHelpers.Length; i++)
            {
                weaponUpgradeUiHelpers[i].Init(this, i);
            }

            controller.InitUpgradePanelByID(-1);
        }

        public void OpenOnWeapon(int weaponID)
        {
            base.Open();
            backButtonManager.SetBackPanel(loadoutView);
            for (int i = 0; i < weaponUpgradeUiHelpers.Length; i++)
            {
                weaponUpgradeUiHelpers[i].Init(this, i);
            }

            controller.InitUpgradePanelByID(weaponID);
        }

        public void OpenOnEquipedSlot(int index)
        {
            base.Open();
            backButtonManager.SetBackPanel(loadoutView);
            for (int i = 0; i < weaponUpgradeUiHelpers.Length; i++)
            {
                weaponUpgradeUiHelpers[i].Init(this, i);
            }

            controller.InitUpgradePanelBySlot(index);
        }

        public override void Close()
        {
            // After this, a later OnFocus passes null to StartShow until UpdateWeaponPrewiew sets
            // a model.
            currentPrewiewModel = null;
            modelPreviewManager.StopShow();
            base.Close();
        }

        public override void OnFocus()
        {
            modelPreviewManager.StartShow(currentPrewiewModel, gunPreviewRect);
            base.OnFocus();
        }

        public override void OnFocusLost()
        {
            modelPreviewManager.StopShow();
            base.OnFocusLost();
        }

        /// <summary>
        /// The list holds one more item than there are icons, the last one empty, as
        /// CreateWeaponList builds it. With 5 icons there are 6 items, and a later call with 5
        /// icons reuses them, while 6 or more icons rebuild the list. Fewer icons also reuse the
        /// items and show the extra ones as empty.
        /// </summary>
        public void UpdateWeaponList(List<Sprite> weaponIcons, List<int> equipedIndexes,
            int selectedIndex)
        {
            if (weaponIcons.Count >= weaponList.Count)
            {
                CreateWeaponList(weaponIcons, equipedIndexes, selectedIndex);
                return;
            }

            for (int i = 0; i < weaponList.Count; i++)
            {
                bool itemIsEmpty = i >= weaponIcons.Count;
                weaponList[i].UpdateItem(itemIsEmpty ? null : weaponIcons[i],
                    equipedIndexes.Contains(i), i == selectedIndex, itemIsEmpty);
            }
        }

        public void UpdateWeaponInfo(string weaponName, bool weaponEquiped)
        {
            this.weaponName.text = weaponName;
            equipButton.gameObject.SetActive(!weaponEquiped);
            equipText.gameObject.SetActive(weaponEquiped);
        }

        public void UpdateWeaponStatsLimits(WeaponStat[] limits)
        {
            statsBlockHelper.UpdateStatsLimits(limits);
        }

        public void UpdateWeaponStats(WeaponConfig currentConfig, WeaponConfig upgradedConfig)
        {
            statsBlockHelper.UpdateStats(currentConfig, upgradedConfig);
        }

        /// <summary>
        /// Levels are shown one-based, and the second argument is true once the next level passes
        /// the maximum, for example current 2 with maximum 2. Only as many rows as both arrays
        /// allow are updated, and maxLevels must be at least that long.
        /// </summary>
        public void UpdateWeaponUpgrades(int[] curUpgradeLevels, int[] maxLevels, int selectedIndex)
        {
            int minLength = Mathf.Min(weaponUpgradeUiHelpers.Length, curUpgradeLevels.Length);
            for (int i = 0; i < minLength; i++)
            {
                weaponUpgradeUiHelpers[i].UpdateInfo(curUpgradeLevels[i] + 1,
                    curUpgradeLevels[i] + 1 > maxLevels[i], i == selectedIndex);
            }
        }

        public void UpdateWeaponPrewiew(GameObject previewModel)
        {
            currentPrewiewModel = previewModel;
            modelPreviewManager.StartShow(currentPrewiewModel, gunPreviewRect);
        }

        public void UpdateUpgradeForCoins(int price, int timerValue)
        {
            // The button is hidden when the price is zero or less, but it is still filled.
            upgradeForCoinsHelper.gameObject.SetActive(price > 0);
            upgradeForCoinsHelper.UpdateInfo(price, timerValue);
        }

        public void UpdateUpgradeForGems(int price)
        {
            upgradeForGemsHelper.gameObject.SetActive(price > 0);
            // A timer of -1 blanks the countdown and shows the NowText label.
            upgradeForGemsHelper.UpdateInfo(price, -1);
        }

        public void UpdateSkipUpgrade(int price, int timerValue)
        {
            // Skipping is offered only while a timer is running and the price is positive.
            skipUpgradeHelper.gameObject.SetActive(price > 0 && timerValue > Mathf.Epsilon);
            skipUpgradeHelper.UpdateInfo(price, timerValue);
        }

        public void SelectWeapon(int weaponIndex)
        {
            controller.SelectWeaponForUpgrade(weaponIndex);
        }

        public void SelectUpgrade(int upgradeIndex)
        {
            controller.SelectUpgrade(upgradeIndex);
        }

        public void UpgradeForCoins()
        {
            controller.BuyUpgradeWithCoins();
        }

        public void UpgradeForGems()
        {
            controller.BuyUpgradeWithGems();
        }

        public void SkipUpgradeTimer()
        {
            controller.SkipUpgradeTimer();
        }

        public void OpenEquipPanel()
        {
            controller.OpenEquipPanel();
        }

        /// <summary>
        /// Returns every current child to the pool and builds one item per icon plus a trailing
        /// empty item. The child count is read once and child 0 is taken on each pass, so this
        /// relies on returning an item to the pool removing it from the placeholder.
        /// </summary>
        private void CreateWeaponList(List<Sprite> weaponIcons, List<int> equipedIndexes,
            int selectedIndex)
        {
            for (int i = 0, chCount = weaponListPlaceholder.childCount; i < chCount; i++)
            {
                poolManager.ReturnToPool(weaponListPlaceholder.GetChild(0).gameObject);
            }

            weaponList.Clear();

            for (int i = 0; i <= weaponIcons.Count; i++)
            {
                WeaponUIItem item = poolManager.GetFromPool(weaponItemPrefab);
                item.transform.SetParent(weaponListPlaceholder);
                // SetParent keeps the world transform by default, so local scale and position are
                // reset afterwards.
                item.transform.localScale = Vector3.one;
                item.transform.localPosition = Vector3.zero;
                bool itemIsEmpty = i >= weaponIcons.Count;
                item.InitItem(this, i, itemIsEmpty ? null : weaponIcons[i],
                    equipedIndexes.Contains(i), i == selectedIndex,
                    itemIsEmpty);
                weaponList.Add(item);
            }
        }
    }
}
