/*
 * Looks up item configs by GoodsType. The consumables call fills a caller's list passed by ref, so
 * the reference itself may also be replaced.
 */
using System.Collections.Generic;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Goods;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.Items
{
    public interface IItemManager: IBean
    {
        ItemConfig GetItemConfig(GoodsType goodType);
        void GetConsumableConfigs(ref List<ItemConfig> listToFill);
    }
}
