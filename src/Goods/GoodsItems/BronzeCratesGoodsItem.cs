/*
 * Bronze crate count kept by the shared integer base, stored clamped to 0..99 and starting at 0.
 * Changes are reported through GoodsEventBronzeChests referencing this item.
 */
using Brarorix.Concept.Global.Goods;
using UnityEngine;

namespace Brarorix.Concept.Global.Goods {
    public class BronzeCratesGoodsItem : SimpleGoodsItem
    {
        public override int MaxValue { get { return 99; } }
        public override int MinValue { get { return 0; } }
        public override int StandartValue { get { return 0; } }

        public override GoodsType GetItemType() { return GoodsType.BronzeCrate; }


        public override GoodsEventBase GetGoodsItemEvent()
        {
            GoodsEventBronzeChests goodsEvent = new GoodsEventBronzeChests();
            goodsEvent.GoodsItem = this;
            return (goodsEvent);
        }
    }
}
