/*
 * Keeps the persisted list of owned weapon IDs (default {3}) and a parallel list of WeaponConfig
 * objects. Each config is built by the weapon manager using the upgrade levels that the goods
 * manager reports. The config list is rebuilt after every set or change, and again whenever a
 * bought-upgrades event fires. InitGoodsItem registers the listener for that event, so it must run
 * first.
 */
using System.Collections.Generic;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.Goods.GoodsItems
{
    public class BoughtWeaponsGoodsItem : IGoodsItem<List<int>>
    {
        private InjectroContext context;

        private IWeaponManager weaponManager;
        private IPreferenceManager preferenceManager;
        // ReSharper disable once InconsistentNaming
        private IGoodsManager goodsManager;

        private List<int> weaponIds;
        /// <summary>
        /// Owned here and cleared and refilled in place, so references from GetWeaponConfigs see
        /// each rebuild.
        /// </summary>
        private List<WeaponConfig> weaponConfigs = new List<WeaponConfig>();

        public List<int> MaxValue
        {
            get { return null; }
        }

        public List<int> MinValue
        {
            get { return null; }
        }
        public List<int> StandartValue
        {
            get
            {
                List<int> standartValues = new List<int>();
                standartValues.Add(3); 
                return standartValues;
            }
        }

        public GoodsType GetItemType(){ return GoodsType.BoughtWeapons; }

        public GoodsEventBase GetGoodsItemEvent()
        {
            GoodsEventBoughtWeapons goodsEvent = new GoodsEventBoughtWeapons();
            goodsEvent.GoodsItem = this;
            return (goodsEvent);
        }

        public void InitGoodsItem(InjectroContext injectroContext)
        {
            context = injectroContext;
            weaponManager = context.GetBean<IWeaponManager>();
            preferenceManager = context.GetBean<IPreferenceManager>();
            goodsManager = context.GetBean<IGoodsManager>();

            string itemKey = KeysContainer.GoodsKeys[GetItemType()];
            weaponIds = preferenceManager.LoadValue(itemKey, StandartValue);

            InitWeaponConfigs();
            
            //events
            goodsManager.AddListener(new GoodsEventBoughtUpgrades(), eventBase => { InitWeaponConfigs(); }, EventContextType.Global);
        }

        public List<int> GetItemValue() { return weaponIds; }

        public void SetItemValue(List<int> value) { weaponIds = value; InitWeaponConfigs(); }

        /// <summary>
        /// Slot-wise overwrite where -1 means "leave as is": {3,5} changed by {-1,8} gives {3,8}.
        /// The argument must not be longer than the current list, and nothing is saved here.
        /// </summary>
        public void ChangeItemValue(List<int> amount)
        {
            for (int i = 0; i < amount.Count; i++)
            {
                if (amount[i] != -1)
                    weaponIds[i] = amount[i];
            }
            InitWeaponConfigs();
        }

        public void SaveGoodsItem()
        {
            string itemKey = KeysContainer.GoodsKeys[GetItemType()];
            preferenceManager.SaveValue(itemKey, weaponIds);
        }

        public List<WeaponConfig> GetWeaponConfigs()
        {
            return weaponConfigs;
        }

        /// <summary>
        /// Linear search over built configs. It returns null for IDs not owned, and for slots
        /// marked -1, which never get a config.
        /// </summary>
        public WeaponConfig GetWeaponConfig(int weaponID)
        {
            for (int i = 0; i < weaponConfigs.Count; i++)
            {
                if (weaponConfigs[i].ID == weaponID)
                    return weaponConfigs[i];
            }
            return null;
        }

        /// <summary>
        /// Entries of -1 mark empty slots and produce no config, so list positions need not match
        /// weaponIds positions.
        /// </summary>
        protected void InitWeaponConfigs()
        {
            weaponConfigs.Clear();
            for (int i = 0; i < weaponIds.Count; i++)
            {
                int weaponID = weaponIds[i];
                if (weaponID == -1)
                    continue;
                    
                weaponConfigs.Add(weaponManager.GetWeapon(weaponID, goodsManager.GetWeaponUpgradesLevels(weaponID)));
            }
        }

        /// <summary>
        /// Appends without checking for duplicates, rebuilds every config, then saves the ID list.
        /// </summary>
        public void AddWeapon(int weaponID)
        {
            weaponIds.Add(weaponID);
            weaponConfigs.Add(weaponManager.GetWeapon(weaponID, goodsManager.GetWeaponUpgradesLevels(weaponID)));
            InitWeaponConfigs();
            SaveGoodsItem();
        }        
    }
}
