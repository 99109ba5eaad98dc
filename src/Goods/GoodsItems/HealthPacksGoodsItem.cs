/*
 * Health pack count kept by the shared integer base. It never leaves 0..99, begins at 0, and
 * notifies through a GoodsEventHealthPacks pointing at this item.
 */
using Brarorix.Concept.Global.Goods;
using UnityEngine;

namespace Brarorix.Concept.Global.Goods {
    public class HealthPacksGoodsItem : SimpleGoodsItem
    {
        public override int MaxValue { get { return 99; } }
        public override int MinValue { get { return 0; } }
        public override int StandartValue { get { return 0; } }

        public override GoodsType GetItemType() { return GoodsType.HealthPacks; }


        public override GoodsEventBase GetGoodsItemEvent()
        {
            GoodsEventHealthPacks goodsEvent = new GoodsEventHealthPacks();
            goodsEvent.GoodsItem = this;
            return (goodsEvent);
        }
    }
}
