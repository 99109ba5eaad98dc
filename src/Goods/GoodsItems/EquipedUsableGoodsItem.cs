/*
 * Holds the consumable types equipped in slots, persisted under one key, with a two-slot default.
 * It also keeps a parallel array of item configs that the item manager looks up for each slot.
 * Every change to the slots rebuilds that array, so configs[i] always describes consumables[i].
 * InitGoodsItem must run first, since it resolves both managers. Only ChangeConsumable saves
 * immediately.
 */
using Brarorix.Concept.Global.Preference;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.Goods {

    public class EquipedUsableGoodsItem : IGoodsItem<GoodsType[]>
    {
        private InjectroContext context;
        private IPreferenceManager preferenceManager;
        // ReSharper disable once InconsistentNaming
        private Brarorix.Concept.Global.Items.IItemManager itemManager;

        private GoodsType[] consumables;
        private Brarorix.Concept.Global.Items.ItemConfig[] configs;

        public GoodsType[] MaxValue
        {
            get { return null; }
        }

        public GoodsType[] MinValue
        {
            get { return null; }
        }

        public GoodsType[] StandartValue
        {
            // Two slots, each holding the enum's zero value.
            get { return new GoodsType[2]; }
        }

        public GoodsType GetItemType() { return GoodsType.EquipedConsumables; }

        public void InitGoodsItem(InjectroContext injectroContext)
        {
            context = injectroContext;
            preferenceManager = context.GetBean<IPreferenceManager>();
            itemManager = context.GetBean<Items.IItemManager>();

            string itemKey = KeysContainer.GoodsKeys[GetItemType()];
            consumables = preferenceManager.LoadValue(itemKey, StandartValue);
            UpdateConfigs();
        }

        public GoodsEventBase GetGoodsItemEvent()
        {
            GoodsEventEquipeConsumables goodsEvent = new GoodsEventEquipeConsumables();
            goodsEvent.GoodsItem = this;
            return (goodsEvent);
        }

        public GoodsType[] GetItemValue() { return consumables; }

        /// <summary>
        /// Takes the caller's array as is, with no copy or length check, and rebuilds the configs
        /// without saving.
        /// </summary>
        public void SetItemValue(GoodsType[] newConsumablesTypeStrings)
        {
            consumables = newConsumablesTypeStrings;
            UpdateConfigs();
        }

        /// <summary>
        /// Slot-wise overwrite where GoodsType.None keeps the current entry. The argument must not
        /// be longer than the slot array.
        /// </summary>
        public void ChangeItemValue(GoodsType[] newConsumablesTypes)
        {
            for (int i = 0; i < newConsumablesTypes.Length; i++)
            {
                if (newConsumablesTypes[i] != GoodsType.None)
                    consumables[i] = newConsumablesTypes[i];
            }
            UpdateConfigs();
        }

        public void SaveGoodsItem()
        {
            string itemKey = KeysContainer.GoodsKeys[GetItemType()];
            preferenceManager.SaveValue(itemKey, consumables);
        }

        /// <summary> 
        /// ChangeConsumable has INDEX [0..slots count-1] 
        /// </summary>
        public void ChangeConsumable(GoodsType newConsumablesTypes, int index)
        {            
            // An index outside the slot array throws before anything is rebuilt or saved.
            consumables[index] = newConsumablesTypes;
            UpdateConfigs();
            SaveGoodsItem();
        }

        public Brarorix.Concept.Global.Items.ItemConfig[] GetConfigs() { return configs; }

        /// <summary>
        /// Allocates a new array on every call, so an array returned earlier by GetConfigs no
        /// longer reflects later changes.
        /// </summary>
        private void UpdateConfigs()
        {
            configs = new Items.ItemConfig[consumables.Length];
            for (int i = 0; i < consumables.Length; i++)
            { configs[i] = itemManager.GetItemConfig(consumables[i]); }
        }
    }
}
