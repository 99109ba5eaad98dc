/*
 * Persists two things under one goods key: a map from weapon ID to its array of upgrade levels,
 * and a set of upgrades in progress. The set is stored under the same key plus a suffix.
 * InitGoodsItem must run before anything else, since it resolves the preference manager and loads
 * both collections. ChangeWeaponUpgrades and the progress-list methods save at once. SetItemValue
 * and ChangeItemValue only change memory until SaveGoodsItem is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Global.Preference;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.Goods
{
    public class BoughtUpgradesGoodsItem : IGoodsItem<Dictionary<int, int[]>>
    {
        /// <summary>
        /// Appended to the goods key so the in-progress set gets its own preference entry next to
        /// the map.
        /// </summary>
        private const string InProgressPostfix = "InProgress";
        
        private IPreferenceManager preferenceManager;

        private Dictionary<int, int[]> upgradesMap;
        private HashSet<UpgradeProgressInfo> upgradesInProgress;

        /// <summary>
        /// Neither bound applies to a map, so both return null.
        /// </summary>
        public Dictionary<int, int[]> MaxValue
        {
            get { return null; }
        }

        public Dictionary<int, int[]> MinValue
        {
            get { return null; }
        }
        /// <summary>
        /// Each read builds a fresh dictionary, so callers can change the result without touching
        /// shared state. Key 0 holds six zero levels, the same fallback GetWeaponUpgrades uses.
        /// </summary>
        public Dictionary<int, int[]> StandartValue
        {
            get
            {
                Dictionary<int, int[]> standartValues = new Dictionary<int, int[]>();
                standartValues.Add(0, new int[] { 0, 0, 0, 0, 0, 0 });
                return standartValues;
            }
        }

        public GoodsType GetItemType() { return GoodsType.BoughtUpgrades; }

        public void InitGoodsItem(InjectroContext context)
        {
            preferenceManager = context.GetBean<IPreferenceManager>();

            string itemKey = KeysContainer.GoodsKeys[GetItemType()];
            upgradesMap = preferenceManager.LoadValue(itemKey, StandartValue);
            upgradesInProgress = preferenceManager.LoadValue(itemKey + InProgressPostfix, new HashSet<UpgradeProgressInfo>());
        }

        public GoodsEventBase GetGoodsItemEvent()
        {
            GoodsEventBoughtUpgrades goodsEvent = new GoodsEventBoughtUpgrades();
            goodsEvent.GoodsItem = this;
            return (goodsEvent);
        }

        public void SaveGoodsItem()
        {
            string itemKey = KeysContainer.GoodsKeys[GetItemType()];
            preferenceManager.SaveValue(itemKey, upgradesMap);
            preferenceManager.SaveValue(itemKey + InProgressPostfix, upgradesInProgress);
        }

        public Dictionary<int, int[]> GetItemValue() { return upgradesMap; }

        public void SetItemValue(Dictionary<int, int[]> value) { upgradesMap = value; }

        /// <summary>
        /// Merges by key: the incoming arrays replace or add entries, and weapons not listed stay
        /// as they are. Nothing is saved here.
        /// </summary>
        public void ChangeItemValue(Dictionary<int, int[]> amount)
        {
            foreach (KeyValuePair<int, int[]> e in amount)
            {
                if (upgradesMap.ContainsKey(e.Key))
                {
                    upgradesMap[e.Key] = e.Value;
                }
                else
                { upgradesMap.Add(e.Key, e.Value); }
            }
        }

        /// <summary>
        /// Returns the stored array itself when present, so edits to it change the map. An unknown
        /// weapon, such as ID 7 with no entry, gets a new array {0,0,0,0,0,0}.
        /// </summary>
        public int[] GetWeaponUpgrades(int weaponID)
        {
            int[] matches;
            upgradesMap.TryGetValue(weaponID, out matches);
            return (matches != null) ? matches : StandartValue[0];
        }

        /// <summary>
        /// Replaces or inserts the level array and saves both collections right away.
        /// </summary>
        public void ChangeWeaponUpgrades(int weaponID, int[] upgradesLevels)
        {
            if (upgradesMap.ContainsKey(weaponID))
            { upgradesMap[weaponID] = upgradesLevels; }
            else
            { upgradesMap.Add(weaponID, upgradesLevels); }
            SaveGoodsItem();
        }

        public bool UpgradeInProgress(UpgradeProgressInfo progressInfo)
        {
            return upgradesInProgress.Contains(progressInfo);
        }

        /// <summary>
        /// Equality ignores FinishTime, so a second entry for the same weapon and upgrade index is
        /// dropped even if its time differs. A copy is stored so later changes to the caller's
        /// object do not reach the set.
        /// </summary>
        public void AddUpgradeToProgressList(UpgradeProgressInfo progressInfo)
        {
            if (UpgradeInProgress(progressInfo))
                return;
            
            upgradesInProgress.Add(new UpgradeProgressInfo(progressInfo));
            SaveGoodsItem();
        }

        /// <summary>
        /// Removal matches on weapon ID and upgrade index only. The collections are saved only when
        /// something was removed.
        /// </summary>
        public void RemoveUpgradeFromProgressList(UpgradeProgressInfo progressInfo)
        {
            if (UpgradeInProgress(progressInfo) == false)
                return;
            
            upgradesInProgress.Remove(progressInfo);
            SaveGoodsItem();
        }

        /// <summary>
        /// A new set, so callers can add or remove without changing the stored one. The elements
        /// are the same objects, so changing FinishTime on one does change stored state.
        /// </summary>
        public HashSet<UpgradeProgressInfo> GetUpgradesInProgress()
        {
            return new HashSet<UpgradeProgressInfo>(upgradesInProgress);
        }
    }
    
    /// <summary>
    /// Identifies an upgrade by weapon ID and upgrade index. FinishTime is carried along but takes
    /// no part in equality or hashing, and defaults to -1. The set uses the default equality
    /// comparer, which calls this IEquatable implementation.
    /// </summary>
    public class UpgradeProgressInfo : IEquatable<UpgradeProgressInfo>
    {
        public readonly int WeaponID;
        public readonly int UpgradeIndex;
        public long FinishTime;

        public UpgradeProgressInfo()
        {
            WeaponID = 0;
            UpgradeIndex = 0;
            FinishTime = -1;
        }
        
        public UpgradeProgressInfo(int id, int index, long time)
        {
            WeaponID = id;
            UpgradeIndex = index;
            FinishTime = time;
        }

        public UpgradeProgressInfo(int weaponId, int upgradeIndex)
        {
            WeaponID = weaponId;
            UpgradeIndex = upgradeIndex;
            FinishTime = -1;
        }

        public UpgradeProgressInfo(UpgradeProgressInfo progressInfo)
        {
            WeaponID = progressInfo.WeaponID;
            UpgradeIndex = progressInfo.UpgradeIndex;
            FinishTime = progressInfo.FinishTime;
        }

        /// <summary>
        /// Combines the two ID fields. For example, weapon 2 and index 1 give (2*397)^1 = 794^1 =
        /// 795. The unchecked block lets large IDs wrap instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                return (WeaponID * 397) ^ UpgradeIndex;
            }
        }

        public bool Equals(UpgradeProgressInfo other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return WeaponID == other.WeaponID && UpgradeIndex == other.UpgradeIndex;
        }
    }
}
