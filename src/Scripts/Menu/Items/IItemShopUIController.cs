/*
 * Item shop controller bean: buys, with gems only when byGems is true, handles the interaction
 * button, and selects an item by GoodsType or slot.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Goods;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Items
{
    public interface IItemShopUIController : IUIController, IBean
    {
        void Buy(bool byGems = false);

        void InteractionClicked();

        void SelectItem(GoodsType goodType);

        void SelectItemInSlot(int slot);
    }
}
