/*
 * Declares an item that takes an InjectroContext in InitItem, reports its GoodsType, and gets
 * used.
 */
using Brarorix.Concept.Global.Goods;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.Inventory.UsableItems
{
    public interface IUsableItem
    {
        void InitItem(InjectroContext context);
        GoodsType GetItemType();
        void UseItem();
    }
}
