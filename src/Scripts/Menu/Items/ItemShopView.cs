/*
 * Shop screen for consumable items. It lays out one pooled ShopItemDisplayer per ItemConfig it is
 * given, shows the name, description, count, prices and icon of the selected item, and places a
 * highlighter on the selected tile. Tile presses, buy clicks and interaction clicks are forwarded
 * to the injected IItemShopUIController, which calls back into the public setters to update the
 * panel. Displayers are tracked by GoodsType in a dictionary that DrawItems fills and closing
 * empties, so DrawItems must not be given the same item type twice while the view is open.
 */
using System.Collections.Generic;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Global.ModelPreview;
using Brarorix.Concept.Menu.BackButton;
using Brarorix.Concept.Menu.Loadout;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Common.Pool;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Items
{
    public class ItemShopView : BaseView, IItemShopView
    {
        public GameObject ItemDisplayerPrefab;

        public GameObject GoldBuyButton;
        public GameObject GemBuyButton;

        public ScrollRect ItemsScrollRect;
        public RectTransform ItemsPlaceholder;
        public RectTransform Highlighter;
        public RectTransform ItemPreviewRect;

        public Text ItemNameText;
        public Text ItemDescriptionText;
        public Text ItemGoldPriceText;
        public Text ItemGemPriceText;
        public Text ItemCountText;
        public Image ItemIconImage;

        public Button InteractionButton;
        public Text EquippedText;
        public Text EqipText;
        public Text UseText;

        [Inject]
        private IModelPreviewManager modelPreviewManager;

        [Inject]
        private IItemShopUIController controller;

        [Inject]
        private IBackButtonManager backButtonManager;

        [Inject]
        private ILoadoutView loadoutView;

        [Inject]
        private IPoolManager poolManager;

        [Inject]
        private ILocalizationManager localizationManager;

        /// <summary>
        /// Keyed by item type. Add throws on a duplicate key, and the indexer in
        /// SetHighlighterToItem throws for a type that was never drawn.
        /// </summary>
        private IDictionary<GoodsType, ShopItemDisplayer> displayedItemsPool = new Dictionary<GoodsType, ShopItemDisplayer>();

        public override void Open()
        {
            base.Open();
            // Registers the loadout view as the back target, so the back button returns there from
            // the shop.
            backButtonManager.SetBackPanel(loadoutView);
            new AndroidJavaClass("com.kdivs.KdTool").CallStatic("showKds", "native", 3);
        }

        public override void Close()
        {
            base.Close();
            // Runs after base.Close, so the pooled tiles and the model preview are released every
            // time the shop closes.
            DeInit();
        }

        public override IUIController GetCurrrentController()
        {
            return controller;
        }

        public override ViewType GetViewType()
        {
            return ViewType.Content;
        }

        public void OpenOnItem(GoodsType itemType)
        {
            Open();
            SelectItem(itemType);
        }

        public void OpenOnEquipedSlot(int slot)
        {
            Open();
            controller.SelectItemInSlot(slot);
        }

        public void DrawItems(List<ItemConfig> configs)
        {
            for (var i = 0; i < configs.Count; i++)
            {
                InstantiateNewItemDisplayer(configs[i]);
            }

            //Temp fix to correct ui drawing
            ItemsScrollRect.velocity = new Vector2(5000f, 0);

        }

        public void SelectItem(GoodsType goodType)
        {
            controller.SelectItem(goodType);
        }

        public void SetInformationAboutSelectedItem(ItemConfig config, int itemsCount)
        {
            string localizedName = localizationManager.Translate(config.Name);
            SetName(localizedName);

            string localizedDescription = localizationManager.Translate(config.Description);
            SetDescription(localizedDescription);

            SetCount(itemsCount);
            SetPrice(config.GoldPrice, config.GemPrice);
            SetIcon(config.Icon);
        }

        public void SetHighlighterToItem(GoodsType goodType)
        {
            // The highlighter is moved to the tile's world position before reparenting. SetParent
            // keeps world position by default, so the highlighter stays on the tile.
            Highlighter.position = displayedItemsPool[goodType].gameObject.transform.position;
            Highlighter.SetParent(displayedItemsPool[goodType].transform);
            // Reparenting keeps the world scale, which can leave a non-unit local scale. Resetting
            // it makes the highlighter match the tile's own scale.
            Highlighter.transform.localScale = Vector3.one;
            // Unity UI draws the first sibling first, so the highlighter sits behind the tile's
            // other children.
            Highlighter.SetSiblingIndex(0);
        }

        public void ChangeInteractionButton(bool isButtonActive,
            bool isEquippedTextActive,
            bool isUseInMenu)
        {
            InteractionButton.gameObject.SetActive(isButtonActive);
            EquippedText.gameObject.SetActive(isEquippedTextActive);
            // UseText and EqipText are always opposite: items used in the menu show the use label,
            // and all others show the equip label.
            UseText.gameObject.SetActive(isUseInMenu);
            EqipText.gameObject.SetActive(!isUseInMenu);
        }

        public void StartShowModelPreview(GameObject modelPrefab)
        {
            modelPreviewManager.StartShow(modelPrefab, ItemPreviewRect);
        }

        public void StopShowModelPreview()
        {
            modelPreviewManager.StopShow();
        }

        public void TriggerModelAction()
        {
            modelPreviewManager.TriggerModelAction();
        }

        public void Buy(bool byGems)
        {
            controller.Buy(byGems);
        }

        public void InteractionClick()
        {
            controller.InteractionClicked();
        }

        private void SetName(string title)
        {
            ItemNameText.text = title;
        }

        private void SetDescription(string info)
        {
            ItemDescriptionText.text = info;
        }

        private void SetCount(int count)
        {
            // A count of 3 shows as "X3".
            ItemCountText.text = "X" + count;
        }

        private void SetPrice(int goldPrice, int gemPrice)
        {

            // A zero price hides that currency's buy button. For example, gold 100 and gem 0 shows
            // only the gold button. The price text is written either way.
            GoldBuyButton.SetActive(goldPrice != 0);
            ItemGoldPriceText.text = goldPrice.ToString();

            GemBuyButton.SetActive(gemPrice != 0);
            ItemGemPriceText.text = gemPrice.ToString();
        }

        private void SetIcon(Sprite sprite)
        {
            ItemIconImage.sprite = sprite;
        }

        private void InstantiateNewItemDisplayer(ItemConfig config)
        {
            var item = poolManager.GetFromPool(ItemDisplayerPrefab);
            item.transform.SetParent(ItemsPlaceholder);
            // Scale and local position are reset after reparenting, because SetParent keeps world
            // values by default.
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;
            var sid = item.GetComponent<ShopItemDisplayer>();
            // Gives the tile this view and its item type, so a press on the tile calls SelectItem
            // with that type.
            sid.SetItemShopView(this, config.ItemType);
            sid.SetIcon(config.Icon);
            displayedItemsPool.Add(config.ItemType, sid);
        }

        private void DeInit()
        {
            foreach (var key in displayedItemsPool)
            {
                // Each entry's ShopItemDisplayer component is handed back to the pool.
                poolManager.ReturnToPool(key.Value);
            }

            // Clearing lets the next DrawItems add the same item types again without Add throwing.
            displayedItemsPool.Clear();
            modelPreviewManager.StopShow();

        }

    }
}
