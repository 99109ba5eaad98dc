/*
 * Silver crate count kept by the shared integer base, held between 0 and 99 with a starting value
 * of 0. It reports changes through a GoodsEventSilverChests carrying this item.
 */
using Brarorix.Concept.Global.Goods;
using UnityEngine;

namespace Brarorix.Concept.Global.Goods {
    public class SilverCratesGoodsItem : SimpleGoodsItem
    {
        public override int MaxValue { get { return 99; } }
        public override int MinValue { get { return 0; } }
        public override int StandartValue { get { return 0; } }

        public override GoodsType GetItemType() { return GoodsType.SilverCrate; }


        public override GoodsEventBase GetGoodsItemEvent()
        {
            GoodsEventSilverChests goodsEvent = new GoodsEventSilverChests();
            goodsEvent.GoodsItem = this;
            return (goodsEvent);
        }
    }
}
