/*
 * Crystal balance kept by the shared integer base. It is clamped between 0 and 100000000, starts
 * at 0, and is announced with a GoodsEventCrystalls carrying this item.
 */
using Brarorix.Concept.Global.Goods;
using UnityEngine;

namespace Brarorix.Concept.Global.Goods {
    public class CrystallsGoodsItem : SimpleGoodsItem
    {
        public override int MaxValue { get { return 100000000; } }
        public override int MinValue { get { return 0; } }
        public override int StandartValue { get { return 0; } }

        public override GoodsType GetItemType() { return GoodsType.Crystalls; }


        public override GoodsEventBase GetGoodsItemEvent()
        {
            GoodsEventCrystalls goodsEvent = new GoodsEventCrystalls();
            goodsEvent.GoodsItem = this;
            return (goodsEvent);
        }
    }
}
