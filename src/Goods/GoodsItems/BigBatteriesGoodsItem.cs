/*
 * Big battery count kept by the shared integer base, held between 0 and 99 with a starting value
 * of 0, and announced through a GoodsEventBigBatteries event.
 */
using Brarorix.Concept.Global.Goods;

namespace Brarorix.Concept.Global.Goods
{
    public class BigBatteriesGoodsItem : SimpleGoodsItem
    {
        public override int MaxValue { get { return 99; } }
        public override int MinValue { get { return 0; } }
        public override int StandartValue { get { return 0; } }

        public override GoodsType GetItemType() { return GoodsType.BigBattery; }


        public override GoodsEventBase GetGoodsItemEvent()
        {
            GoodsEventBigBatteries goodsEvent = new GoodsEventBigBatteries();
            goodsEvent.GoodsItem = this;
            return (goodsEvent);
        }
    }
}
