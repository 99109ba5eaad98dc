/*
 * Base for integer goods that keep one persisted counter clamped to the subclass's
 * MinValue..MaxValue. InitGoodsItem must run first: it resolves the preference manager that
 * SaveGoodsItem uses, then loads the stored value (or StandartValue) under this type's key.
 */
using Brarorix.Concept.Global.Preference;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.Goods
{
    public abstract class SimpleGoodsItem : IGoodsItem<int>
    {
        protected int CurrentValue;
        public abstract int MaxValue { get; }
        public abstract int MinValue { get; }
        public abstract int StandartValue { get; }
        public abstract GoodsType GetItemType();

        private InjectroContext context;
        private IPreferenceManager preferenceManager;

        public void InitGoodsItem(InjectroContext injectroContext)
        {
            context = injectroContext;
            preferenceManager = context.GetBean<IPreferenceManager>();
            string itemKey = KeysContainer.GoodsKeys[GetItemType()];
            int loadedValue = preferenceManager.LoadValue(itemKey, StandartValue);
            // The loaded value goes through the clamp too, so a stored 150 becomes 99 when
            // MaxValue is 99.
            SetItemValue(loadedValue);
        }

        public void SaveGoodsItem()
        {
            string itemKey = KeysContainer.GoodsKeys[GetItemType()];
            preferenceManager.SaveValue(itemKey, CurrentValue);
        }

        public int GetItemValue()
        {
            return CurrentValue;
        }

        public void SetItemValue(int value)
        {
            // Set is a change by the difference, so it shares the clamp: from 10,
            // SetItemValue(150) adds 140 and the result is clamped to MaxValue.
            ChangeItemValue(value - CurrentValue);
        }

        public void ChangeItemValue(int amount)
        {
            CurrentValue += amount;
            CurrentValue = UnityEngine.Mathf.Clamp(CurrentValue, MinValue, MaxValue);
        }

        public abstract GoodsEventBase GetGoodsItemEvent();
    }
}
