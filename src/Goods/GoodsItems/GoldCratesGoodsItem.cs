/*
 * Gold crate count kept by the shared integer base, with a range of 0..99 and an initial value of
 * 0. Its change event is a GoodsEventGoldChests bound to this item.
 */
using Brarorix.Concept.Global.Goods;

namespace Brarorix.Concept.Global.Goods
{
    public class GoldCratesGoodsItem : SimpleGoodsItem
    {
        public override int MaxValue { get { return 99; } }
        public override int MinValue { get { return 0; } }
        public override int StandartValue { get { return 0; } }

        public override GoodsType GetItemType() { return GoodsType.GoldCrate; }


        public override GoodsEventBase GetGoodsItemEvent()
        {
            GoodsEventGoldChests goodsEvent = new GoodsEventGoldChests();
            goodsEvent.GoodsItem = this;
            return (goodsEvent);
        }
    }
}
