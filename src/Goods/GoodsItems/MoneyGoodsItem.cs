/*
 * Money balance kept by the shared integer base. It is clamped to 0..100000000, and a player with
 * no saved value starts with 1000. Changes go out as a GoodsEventMoney holding this item.
 */
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Preference;
using UnityEngine;

namespace Brarorix.Concept.Global.Goods{
    public class MoneyGoodsItem : SimpleGoodsItem
    {
        public override int MaxValue { get { return 100000000; } }
        public override int MinValue { get { return 0; } }
        public override int StandartValue { get { return 1000; } }

        public override GoodsType GetItemType() { return GoodsType.Money; }


        public override GoodsEventBase GetGoodsItemEvent()
        {
            GoodsEventMoney goodsEvent = new GoodsEventMoney();
            goodsEvent.GoodsItem = this;
            return (goodsEvent);
        }
    }
}
