/*
 * Clickable tile for one shop item. It shows the item's icon and, when pressed, tells its owning
 * shop view to select the item type it was given.
 */
using Brarorix.Concept.Global.Goods;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Items
{
    public class ShopItemDisplayer : MonoBehaviour, IPointerDownHandler
    {
        public Image Icon;

        private IItemShopView currentView;
        private GoodsType currentType;

        public void SetItemShopView(IItemShopView itemShopView, GoodsType goodType)
        {
            currentView = itemShopView;
            currentType = goodType;
        }

        public void SetIcon(Sprite sprite)
        {
            Icon.sprite = sprite;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // SetItemShopView must have been called first; otherwise currentView is null here.
            currentView.SelectItem(currentType);
        }
    }
}
