/*
 * Reward view opened with one GoodsType and count or a dictionary of them; DisplayReward takes an
 * already chosen Sprite and a count string.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Goods;
using Brarorix.Injectro.Core;
using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Concept.Menu.Reward
{
    public interface IRewardView : IView, IBean
    {
        void OpenWithSingleReward(GoodsType goodType, int count);

        void OpenWithRewards(Dictionary<GoodsType, int> rewards);

        void DisplayReward(Sprite icon, string count);
    }
}
