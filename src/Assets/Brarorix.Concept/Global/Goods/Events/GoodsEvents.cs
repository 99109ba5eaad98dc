/*
 * Event types that carry a goods item, with one concrete class per kind of goods. GoodsEvent ties
 * the item type to its value type through the IGoodsItem constraint. GetValue returns that value
 * as object, so code holding only a GoodsEventBase can read it without knowing the item type.
 */
using System.Collections.Generic;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Goods.GoodsItems;

namespace Brarorix.Concept.Global.Goods
{
    public abstract class GoodsEventBase : BaseEvent
    {
        public abstract object GetValue();
    }

    public class GoodsEvent<T1, T2> : GoodsEventBase where T1 : IGoodsItem<T2>
    {
        public T1 GoodsItem;

        /// <summary>
        /// Reads the value from the public GoodsItem field, so that field has to be set before
        /// GetValue is called; int values come back boxed.
        /// </summary>
        public override object GetValue()
        {
            return GoodsItem.GetItemValue();
        }
    }

    public class GoodsEventMoney : GoodsEvent<MoneyGoodsItem, int>
    {
    }

    public class GoodsEventCrystalls : GoodsEvent<CrystallsGoodsItem, int>
    {
    }

    public class GoodsEventHealthPacks : GoodsEvent<HealthPacksGoodsItem, int>
    {
    }

    public class GoodsEventBronzeChests : GoodsEvent<BronzeCratesGoodsItem, int>
    {
    }

    public class GoodsEventSilverChests : GoodsEvent<SilverCratesGoodsItem, int>
    {
    }

    public class GoodsEventGoldChests : GoodsEvent<GoldCratesGoodsItem, int>
    {
    }

    public class GoodsEventGrenades : GoodsEvent<GrenadesGoodsItem, int>
    {
    }

    public class GoodsEventAmmoBag : GoodsEvent<AmmoBagGoodsItem, int>
    {
    }

    /// <summary>
    /// Unlike the int counters, the following events carry collections: an int array, a list, a
    /// dictionary of int arrays and an array of GoodsType.
    /// </summary>
    public class GoodsEventEquipedWeapons : GoodsEvent<EquipedWeaponsGoodsItem, int[]>
    {
    }

    public class GoodsEventBoughtWeapons : GoodsEvent<BoughtWeaponsGoodsItem, List<int>>
    {
    }

    public class GoodsEventBoughtUpgrades : GoodsEvent<BoughtUpgradesGoodsItem, Dictionary<int, int[]>>
    {
    }

    public class GoodsEventEquipeConsumables : GoodsEvent<EquipedUsableGoodsItem, GoodsType[]>
    {
    }

    public class GoodsEventSmallBatteries : GoodsEvent<SmallBatteriesGoodsItem, int>
    {
    }

    public class GoodsEventBigBatteries : GoodsEvent<BigBatteriesGoodsItem, int>
    {
    }

    public class GoodsEventAdrenalins : GoodsEvent<AdrenalinsGoodsItem, int>
    {
    }
}
