/*
 * Adrenalin count kept by the shared integer base: loads and clamps to 0..99, starts at 0, and
 * raises a GoodsEventAdrenalins that carries this item.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.Goods
{
    public class AdrenalinsGoodsItem : SimpleGoodsItem
    {
        public override int MaxValue { get { return 99; } }
        public override int MinValue { get { return 0; } }
        public override int StandartValue { get { return 0; } }

        public override GoodsType GetItemType() { return GoodsType.Adrenalin; }


        /// <summary>
        /// The event holds a reference to this item, so listeners read its current value.
        /// </summary>
        public override GoodsEventBase GetGoodsItemEvent()
        {
            GoodsEventAdrenalins goodsEvent = new GoodsEventAdrenalins();
            goodsEvent.GoodsItem = this;
            return (goodsEvent);
        }
    }
}
