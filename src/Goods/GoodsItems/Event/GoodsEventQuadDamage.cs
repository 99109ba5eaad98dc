/*
 * Typed event that carries a QuadDamageGoodsItem and its int value.
 */
using Brarorix.Concept.Global.Goods;

namespace Brarorix.Concept.Global.Goods
{
    public class GoodsEventQuadDamage : GoodsEvent<QuadDamageGoodsItem, int>
    {
    }
}
