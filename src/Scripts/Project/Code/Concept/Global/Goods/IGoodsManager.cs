/*
 * Central contract for player goods. It offers typed get, set and change by GoodsType, bound
 * checks, per-type listeners, and weapon, upgrade and consumable loadouts. Common amounts also
 * have int properties.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.Goods
{
    public interface IGoodsManager: IBean, IEventController<GoodsEventBase>
    {
        #region goodsProperty
        /// <summary>
        /// Int shortcut properties for seven goods; the generic methods take any GoodsType.
        /// </summary>
        int Money { get; set; }
        int Crystalls { get; set; }
        int HealthPacks { get; set; }
        int AmmoBags  { get; set; }
        int Grenades  { get; set; }
        int Adrenalin { get; set; }
        int QuadDamage  { get; set; }
        #endregion
        
        /// <summary>
        /// T is chosen by the caller, so it must match the value type stored for goodType.
        /// </summary>
        T GetGoodsValue<T>(GoodsType goodType);
          
        void SetGoodsValue<T>(GoodsType goodType, T value);
        void ChangeGoodsValue<T>(GoodsType goodType, T amount);
        /// <summary>
        /// countOrId carries either an amount or an ID, depending on goodsType.
        /// </summary>
        void GiveUniversalReward(GoodsType goodsType, int countOrId);
        T GetMaximumValue<T>(GoodsType goodType);
        T GetMinimumValue<T>(GoodsType goodType);
        
        /// <summary>
        /// Keyed by GoodsType, beside the inherited AddListener that takes a GoodsEventBase value.
        /// T appears in no parameter, so callers must name it explicitly.
        /// </summary>
        void AddListener<T>(GoodsType goodType, Action<GoodsEventBase> action, EventContextType eventContextType = EventContextType.Scene);
        void RemoveListener<T>(GoodsType goodType, Action<GoodsEventBase> action, EventContextType eventContextType = EventContextType.Scene);

        WeaponConfig[] GetEquippedWeapons();
        List<WeaponConfig> GetBoughtWeapons();
        WeaponConfig GetBoughtWeaponConfig(int WeaponID);
        void AddBoughtWeapon(int weaponID);
        int[] GetWeaponUpgradesLevels(int weaponID);
        /// <summary>
        /// Upgrade levels for one weapon are replaced as a whole int array, as returned by
        /// GetWeaponUpgradesLevels.
        /// </summary>
        void ChangeWeaponUpgrades(int weaponID, int[] upgradesLevels);
        
        void AddUpgradeToProgressList(UpgradeProgressInfo progressInfo);
        /// <summary>
        /// Returned as a HashSet, so duplicates are judged by UpgradeProgressInfo's own equality.
        /// </summary>
        HashSet<UpgradeProgressInfo> GetUpgradesInProgress();
        void RemoveUpgradeFromProgressList(UpgradeProgressInfo progressInfo);
        /// <summary>
        /// Places a weapon ID into a numbered slot.
        /// </summary>
        void ChangeEquipedWeapons(int weaponId, int slotIndex);
        ItemConfig[] GetEquipedConsumables();
        void ChangeEquipedConsumable(GoodsType consumableType, int slotIndex);
        bool IsReachedMaximumValue<T>(GoodsType goodType);
    }
}
