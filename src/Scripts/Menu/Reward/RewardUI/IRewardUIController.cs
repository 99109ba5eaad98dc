/*
 * Reward controller bean that displays one reward given its GoodsType and count.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Goods;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Reward
{
    public interface IRewardUIController : IUIController, IBean
    {
        void DisplayReward(GoodsType goodType, int count);
    }
}
