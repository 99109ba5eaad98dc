/*
 * IGoodsBase gives each goods item a GoodsType, setup from an InjectroContext, and a save step.
 * IGoodsItem<T> adds a typed value with minimum, maximum and standard values, plus its event.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.Goods
{
    public interface IGoodsBase
    {
        GoodsType GetItemType();
        void InitGoodsItem(InjectroContext context);
        void SaveGoodsItem();

    }

    public interface IGoodsItem<T>: IGoodsBase
    {
        T MaxValue { get;}
        T MinValue { get;}
        T StandartValue { get; }
        T GetItemValue();
        void SetItemValue(T value);
        void ChangeItemValue(T amount);
        GoodsEventBase GetGoodsItemEvent();
    }
}
