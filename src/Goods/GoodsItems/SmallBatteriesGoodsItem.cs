/*
 * Small battery count kept by the shared integer base. It is clamped to 0..99, defaults to 0 when
 * nothing is saved, and is announced via a GoodsEventSmallBatteries referencing this item.
 */
using Brarorix.Concept.Global.Goods;
using UnityEngine;

namespace Brarorix.Concept.Global.Goods {
    public class SmallBatteriesGoodsItem : SimpleGoodsItem
    {
        public override int MaxValue { get { return 99; } }
        public override int MinValue { get { return 0; } }
        public override int StandartValue { get { return 0; } }

        public override GoodsType GetItemType() { return GoodsType.SmallBattery; }


        public override GoodsEventBase GetGoodsItemEvent()
        {
            GoodsEventSmallBatteries goodsEvent = new GoodsEventSmallBatteries();
            goodsEvent.GoodsItem = this;
            return (goodsEvent);
        }
    }
}
