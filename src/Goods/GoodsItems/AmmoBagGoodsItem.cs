/*
 * AmmoBag count kept by the shared integer base, clamped to 0..99 with a default of 0; its event
 * is a GoodsEventAmmoBag pointing back at this item.
 */
namespace Brarorix.Concept.Global.Goods
{
    public class AmmoBagGoodsItem : SimpleGoodsItem
    {
        public override int MaxValue { get { return 99; } }
        public override int MinValue { get { return 0; } }
        public override int StandartValue { get { return 0; } }

        public override GoodsType GetItemType() { return GoodsType.AmmoBag; }


        public override GoodsEventBase GetGoodsItemEvent()
        {
            GoodsEventAmmoBag goodsEvent = new GoodsEventAmmoBag();
            goodsEvent.GoodsItem = this;
            return (goodsEvent);
        }
    }
}
