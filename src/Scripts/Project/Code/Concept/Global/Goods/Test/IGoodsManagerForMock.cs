/*
 * Mirror of IGoodsManager without the seven int shortcut properties and with an added
 * UpgradeInProgress check. It does not extend IGoodsManager, so an object implementing one cannot
 * be passed as the other unless it implements both.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.Goods.Test
{
    public interface IGoodsManagerForMock: IBean, IEventController<GoodsEventBase>
    {
        /// <summary>
        /// As in IGoodsManager, the caller picks T, and it must match the type held for goodType.
        /// </summary>
        T GetGoodsValue<T>(GoodsType goodType);
          
        void SetGoodsValue<T>(GoodsType goodType, T value);
        void ChangeGoodsValue<T>(GoodsType goodType, T amount);
        void GiveUniversalReward(GoodsType goodsType, int countOrId);
        T GetMaximumValue<T>(GoodsType goodType);
        T GetMinimumValue<T>(GoodsType goodType);
        
        /// <summary>
        /// T appears in no parameter, so callers must always name it, as in
        /// AddListener&lt;int&gt;(...).
        /// </summary>
        void AddListener<T>(GoodsType goodType, Action<GoodsEventBase> action, EventContextType eventContextType = EventContextType.Scene);
        void RemoveListener<T>(GoodsType goodType, Action<GoodsEventBase> action, EventContextType eventContextType = EventContextType.Scene);

        WeaponConfig[] GetEquippedWeapons();
        List<WeaponConfig> GetBoughtWeapons();
        WeaponConfig GetBoughtWeaponConfig(int WeaponID);
        void AddBoughtWeapon(int weaponID);
        int[] GetWeaponUpgradesLevels(int weaponID);
        
        void AddUpgradeToProgressList(UpgradeProgressInfo progressInfo);
        HashSet<UpgradeProgressInfo> GetUpgradesInProgress();
        void RemoveUpgradeFromProgressList(UpgradeProgressInfo progressInfo);
        /// <summary>
        /// Declared only here; IGoodsManager has no matching member.
        /// </summary>
        bool UpgradeInProgress(UpgradeProgressInfo progressInfo);
        void ChangeWeaponUpgrades(int weaponID, int[] upgradesLevels);
        void ChangeEquipedWeapons(int weaponId, int slotIndex);
        ItemConfig[] GetEquipedConsumables();
        /// <summary>
        /// Same as IGoodsManager.ChangeEquipedConsumable; only the parameter name differs.
        /// </summary>
        void ChangeEquipedConsumable(GoodsType goodType, int slotIndex);
        bool IsReachedMaximumValue<T>(GoodsType goodType);
    }
}
