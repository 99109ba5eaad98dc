/*
 * Stores which owned weapon ID sits in each equipped slot, persisted under one key with a default
 * of {-1, 3}. Configs are not cached between changes. GetWeaponConfigs refills one array on every
 * call by asking the goods manager for the bought weapon's config. InitGoodsItem must run first,
 * since it resolves the managers and sizes that array to the loaded slot count.
 */
using Brarorix.Concept.Global.Goods.GoodsItems;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.Goods.GoodsItems
{
    public class EquipedWeaponsGoodsItem : IGoodsItem<int[]>
    {
        // ReSharper disable once InconsistentNaming
        private IGoodsManager goodsManager;
        private IPreferenceManager preferenceManager;

        private int[] weaponIDs;
        private Weapons.WeaponConfig[] weaponConfigs;

        public int[] MaxValue
        {
            get { return null; }
        }

        public int[] MinValue
        {
            get { return null; }
        }
        public int[] StandartValue
        {
            get
            {
                // Slot 0 starts at -1 and slot 1 at weapon 3.
                return new int[]{-1,3}; 
            }
        }

        public int[] GetItemValue()
        {
            return weaponIDs;
        }

        /// <summary>
        /// Only replaces the array, without saving and without resizing the config array made in
        /// InitGoodsItem.
        /// </summary>
        public void SetItemValue(int[] value)
        {
            weaponIDs = value;
        }

        /// <summary>
        /// Same -1 "keep" convention as the bought-weapons list: {-1,3} changed by {5,-1} gives
        /// {5,3}. Nothing is saved.
        /// </summary>
        public void ChangeItemValue(int[] amount)
        {
            for (int i = 0; i < amount.Length; i++)
            {
                if (amount[i] != -1)
                    weaponIDs[i] = amount[i];
            }
        }

        public GoodsType GetItemType() { return GoodsType.EquipedWeapons; }

        public void InitGoodsItem(InjectroContext context)
        {
            goodsManager = context.GetBean<IGoodsManager>();
            preferenceManager = context.GetBean<IPreferenceManager>();

            string itemKey = KeysContainer.GoodsKeys[GetItemType()];
            weaponIDs = preferenceManager.LoadValue(itemKey, StandartValue);
            weaponConfigs = new WeaponConfig[weaponIDs.Length];
        }

        public void SaveGoodsItem()
        {
            string itemKey = KeysContainer.GoodsKeys[GetItemType()];
            preferenceManager.SaveValue(itemKey, weaponIDs);
        }

        public GoodsEventBase GetGoodsItemEvent()
        {
            GoodsEventEquipedWeapons goodsEvent = new GoodsEventEquipedWeapons();
            goodsEvent.GoodsItem = this;
            return goodsEvent;
        }

        /// <summary>
        /// Refreshes and returns the same array instance on each call, so holders of an earlier
        /// result see the new configs too.
        /// </summary>
        public WeaponConfig[] GetWeaponConfigs()
        {
            for (int i = 0; i < weaponIDs.Length; i++)
            { weaponConfigs[i] = goodsManager.GetBoughtWeaponConfig(weaponIDs[i]); }
            return weaponConfigs;
        }

        /// <summary>
        /// Writes one slot and saves at once. slotIndex must be within the loaded slot count.
        /// </summary>
        public void ChangeWeapon(int weaponId, int slotIndex)
        {
            weaponIDs[slotIndex] = weaponId;
            SaveGoodsItem();
        }
    }
}
