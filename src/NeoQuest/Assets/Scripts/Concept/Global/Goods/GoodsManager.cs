/*
 * Keeps the player's goods (currencies, consumables, crates, weapons, upgrades and equipped slots)
 * as one item object per GoodsType, created after dependency injection and looked up by enum.
 * PostResolved must run before any other member, because it creates the event controller and fills
 * the dictionary. Value changes go to the item, which applies and saves them; the manager then
 * raises that item's event and may place a usable consumable into the first empty equipped slot.
 * Weapon, upgrade and slot methods cast the stored item to its concrete class and raise its event
 * after each change.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Goods.GoodsItems;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Core;
using Sirenix.OdinInspector;
using UnityEngine;
using Object = System.Object;

namespace Brarorix.Concept.Global.Goods
{
    [Singleton]
    [PostResolveDependency(typeof(IPreferenceManager))]
    public class GoodsManager : MonoBehaviour, IGoodsManager, IPostResolved
    {
        public const int DefaultFirstBuyedWeaponID = 3;
        
        [Inject] private ILoadSceneManager loadSceneManager;
        [Inject] private InjectroContext context;
        [Inject] private IItemManager itemManager;

        private EventController<GoodsEventBase> eventController;

        /// <summary>
        /// Empty until PostResolved runs, then holds one entry for each GoodsType except None, so
        /// every lookup before that throws.
        /// </summary>
        private readonly Dictionary<GoodsType, IGoodsBase> goods = new Dictionary<GoodsType, IGoodsBase>();
        
        /// <summary>
        /// These int shortcuts go through SetGoodsValue, so assigning one also saves, raises the
        /// item's event and may auto-equip a consumable.
        /// </summary>
        public int Money
        {
            get => GetGoodsValue<int>(GoodsType.Money);
            set => SetGoodsValue(GoodsType.Money, value);
        }
        public int Crystalls
        {
            get => GetGoodsValue<int>(GoodsType.Crystalls);
            set => SetGoodsValue(GoodsType.Crystalls, value);
        }
        public int HealthPacks 
        { 
            get => GetGoodsValue<int>(GoodsType.HealthPacks); 
            set => SetGoodsValue(GoodsType.HealthPacks, value); 
        }
        public int AmmoBags 
        { 
            get => GetGoodsValue<int>(GoodsType.AmmoBag); 
            set => SetGoodsValue(GoodsType.AmmoBag, value); 
        }
        public int Grenades
        {
            get => GetGoodsValue<int>(GoodsType.Grenades);
            set => SetGoodsValue(GoodsType.Grenades, value);
        }
        public int Adrenalin
        {
            get => GetGoodsValue<int>(GoodsType.Adrenalin);
            set => SetGoodsValue(GoodsType.Adrenalin, value);
        }
        public int QuadDamage
        {
            get => GetGoodsValue<int>(GoodsType.QuadDamage);
            set => SetGoodsValue(GoodsType.QuadDamage, value);
        }

        public void PostResolved()
        {
            // Until this line eventController is null, so any Set, Change or weapon call made
            // before PostResolved fails when it raises its event.
            eventController = new EventController<GoodsEventBase>(loadSceneManager, true);
            
            // Enum.GetValues yields every declared member; one without a case in GoodsCastHelper
            // throws here, and two members sharing a value would make Add throw on the duplicate
            // key.
            foreach (GoodsType goodsType in Enum.GetValues(typeof(GoodsType)))
            {
                if (goodsType == GoodsType.None)
                    continue;
                var goodsRepresentationType = GoodsCastHelper(goodsType);
                // Activator.CreateInstance needs a public parameterless constructor on each mapped
                // item class.
                var goodsRepresentation = (IGoodsBase)Activator.CreateInstance(goodsRepresentationType);
                goods.Add(goodsType, goodsRepresentation);
            }

            // Items are initialised only after the dictionary is complete, in a second pass,
            // rather than as each one is created.
            foreach (var goodsKVPair in goods)
            {
                goodsKVPair.Value.InitGoodsItem(context);
            }
        }
        
        /// <summary>
        /// T must match the generic type the item was built with; otherwise the as-cast yields null
        /// and the call throws NullReferenceException instead of a cast error.
        /// </summary>
        public T GetGoodsValue<T>(GoodsType goodType)
        {
            return GetGoodsItemByType<T>(goodType).GetItemValue();
        }
        
        /// <summary>
        /// Order is set, persist, notify, then auto-equip, so listeners see the saved value before
        /// a slot may change and raise its own event.
        /// </summary>
        public void SetGoodsValue<T>(GoodsType goodType, T value)
        {
            var item = GetGoodsItemByType<T>(goodType);

            item.SetItemValue(value);
            item.SaveGoodsItem();
            
            eventController.RaiseEvent(item.GetGoodsItemEvent());
            TryAutoequipConsumable(goodType);
        }
        
        /// <summary>
        /// Same sequence as SetGoodsValue, but the item applies amount as a delta; any limits are
        /// up to the item's ChangeItemValue.
        /// </summary>
        public void ChangeGoodsValue<T>(GoodsType goodType, T  amount)
        {
            var item = GetGoodsItemByType<T>(goodType);
            
            item.ChangeItemValue(amount);
            item.SaveGoodsItem();
        
            eventController.RaiseEvent(item.GetGoodsItemEvent());
            TryAutoequipConsumable(goodType);
        }

        /// <summary>
        /// countOrId is a weapon ID for BoughtWeapons and an amount for the counted goods; for
        /// example (Money, 50) becomes ChangeGoodsValue&lt;int&gt;(Money, 50). EquipedWeapons,
        /// BoughtUpgrades, EquipedConsumables and None fall to the default and throw.
        /// </summary>
        public void GiveUniversalReward(GoodsType goodsType, int countOrId)
        {
            switch (goodsType)
            {
                case GoodsType.BoughtWeapons:
                    AddBoughtWeapon(countOrId);
                    break;
                case GoodsType.Money:
                case GoodsType.Crystalls:
                case GoodsType.HealthPacks:
                case GoodsType.BronzeCrate:
                case GoodsType.SilverCrate:
                case GoodsType.GoldCrate:
                case GoodsType.AmmoBag:
                case GoodsType.Grenades:
                case GoodsType.SmallBattery:
                case GoodsType.BigBattery:
                case GoodsType.Adrenalin:
                case GoodsType.QuadDamage:
                    // T is inferred as int here, so this works only for items registered as
                    // IGoodsItem<int>.
                    ChangeGoodsValue(goodsType, countOrId);
                    break;
                default:
                    throw new Exception($"Can not allowed add reward with type: '{goodsType}");
            }
        }
        
        public T GetMaximumValue<T>(GoodsType goodType)
        {
            return GetGoodsItemByType<T>(goodType).MaxValue;
        }

        public T GetMinimumValue<T>(GoodsType goodType)
        {
            return GetGoodsItemByType<T>(goodType).MinValue;
        }
        
        /// <summary>
        /// Resolves the event object the item hands out and delegates to the overload below; the
        /// subscription lives in the Scene context unless another EventContextType is passed.
        /// </summary>
        public void AddListener<T>(GoodsType goodType, Action<GoodsEventBase> action, EventContextType eventContextType = EventContextType.Scene)
        {
            var goodsItemEvent = GetGoodsItemByType<T>(goodType).GetGoodsItemEvent();
            AddListener(goodsItemEvent, action, eventContextType);
        }

        public void RemoveListener<T>(GoodsType goodType, Action<GoodsEventBase> action, EventContextType eventContextType = EventContextType.Scene)
        {
            var goodsItemEvent = GetGoodsItemByType<T>(goodType).GetGoodsItemEvent();
            RemoveListener(goodsItemEvent, action, eventContextType);
        }

        public void AddListener(GoodsEventBase baseEvent, Action<GoodsEventBase> action, EventContextType eventContextType = EventContextType.Scene)
        {
            eventController.AddListener(baseEvent, action, eventContextType);
        }

        public void RemoveListener(GoodsEventBase baseEvent, Action<GoodsEventBase> action, EventContextType eventContextType = EventContextType.Scene)
        {
            eventController.RemoveListener(baseEvent, action, eventContextType);
        }
        
        /// <summary>
        /// The direct cast throws InvalidCastException if the EquipedWeapons entry is not an
        /// EquipedWeaponsGoodsItem, unlike the as-cast in GetGoodsItemByType.
        /// </summary>
        public WeaponConfig[] GetEquippedWeapons()
        {
            var equipedWeaponsGoodsItems = (EquipedWeaponsGoodsItem)GetGoodsItemByType<int[]>(GoodsType.EquipedWeapons);
            return equipedWeaponsGoodsItems.GetWeaponConfigs();
        }

        public List<WeaponConfig> GetBoughtWeapons()
        {
            var boughtWeaponsGoodsItems = (BoughtWeaponsGoodsItem)GetGoodsItemByType<List<int>>(GoodsType.BoughtWeapons);
            return boughtWeaponsGoodsItems.GetWeaponConfigs();
        }
        
        public WeaponConfig GetBoughtWeaponConfig(int WeaponID)
        {
            var boughtWeaponsGoodsItem = (BoughtWeaponsGoodsItem)GetGoodsItemByType<List<int>>(GoodsType.BoughtWeapons);
            return boughtWeaponsGoodsItem.GetWeaponConfig(WeaponID);
        }
        
        /// <summary>
        /// Unlike SetGoodsValue, this path makes no SaveGoodsItem call and no auto-equip check;
        /// only the item's AddWeapon and the event run.
        /// </summary>
        public void AddBoughtWeapon(int weaponID)
        {
            var boughtWeaponsGoodsItem = (BoughtWeaponsGoodsItem)GetGoodsItemByType<List<int>>(GoodsType.BoughtWeapons);
            boughtWeaponsGoodsItem.AddWeapon(weaponID);
            eventController.RaiseEvent(boughtWeaponsGoodsItem.GetGoodsItemEvent());
        }

        public int[] GetWeaponUpgradesLevels(int weaponID)
        {
            // The upgrades item is typed as Dictionary<int, int[]>, so the lookup must use exactly
            // that T to get a non-null result.
            var boughtUpgradesGoodsItem = (BoughtUpgradesGoodsItem)GetGoodsItemByType<Dictionary<int, int[]>>(GoodsType.BoughtUpgrades);
            return boughtUpgradesGoodsItem.GetWeaponUpgrades(weaponID);
        }

        public void ChangeWeaponUpgrades(int weaponID, int[] upgradesLevels)
        {
            var boughtUpgradesGoodsItem = (BoughtUpgradesGoodsItem)GetGoodsItemByType<Dictionary<int, int[]>>(GoodsType.BoughtUpgrades);
            boughtUpgradesGoodsItem.ChangeWeaponUpgrades(weaponID, upgradesLevels);
            eventController.RaiseEvent(boughtUpgradesGoodsItem.GetGoodsItemEvent());
        }

        /// <summary>
        /// Adding to and removing from the progress list both raise the same BoughtUpgrades event
        /// as level changes, so one listener hears all three kinds of change.
        /// </summary>
        public void AddUpgradeToProgressList(UpgradeProgressInfo progressInfo)
        {
            var boughtUpgradesGoodsItem = (BoughtUpgradesGoodsItem)GetGoodsItemByType<Dictionary<int, int[]>>(GoodsType.BoughtUpgrades);
            
            boughtUpgradesGoodsItem.AddUpgradeToProgressList(progressInfo);
            eventController.RaiseEvent(boughtUpgradesGoodsItem.GetGoodsItemEvent());
        }

        public HashSet<UpgradeProgressInfo> GetUpgradesInProgress()
        {
            var boughtUpgradesGoodsItem = (BoughtUpgradesGoodsItem)GetGoodsItemByType<Dictionary<int, int[]>>(GoodsType.BoughtUpgrades);
            return boughtUpgradesGoodsItem.GetUpgradesInProgress();
        }

        public void RemoveUpgradeFromProgressList(UpgradeProgressInfo progressInfo)
        {
            var boughtUpgradesGoodsItem = (BoughtUpgradesGoodsItem)GetGoodsItemByType<Dictionary<int, int[]>>(GoodsType.BoughtUpgrades);

            boughtUpgradesGoodsItem.RemoveUpgradeFromProgressList(progressInfo);
            eventController.RaiseEvent(boughtUpgradesGoodsItem.GetGoodsItemEvent());
        }
        
        /// <summary>
        /// Raises the EquipedWeapons event after the slot change; what happens to an out-of-range
        /// slot or an unbought weapon is left to ChangeWeapon.
        /// </summary>
        public void ChangeEquipedWeapons(int weaponId, int slotIndex)
        {
            var equipedWeaponsGoodsItems = (EquipedWeaponsGoodsItem)GetGoodsItemByType<int[]>(GoodsType.EquipedWeapons);
            equipedWeaponsGoodsItems.ChangeWeapon(weaponId, slotIndex);
            eventController.RaiseEvent(equipedWeaponsGoodsItems.GetGoodsItemEvent());
        }

        /// <summary>
        /// Empty slots come back as null entries, which TryAutoequipConsumable treats as free.
        /// </summary>
        public ItemConfig[] GetEquipedConsumables()
        {
            var equipedConsumableGoodsItems = (EquipedUsableGoodsItem)GetGoodsItemByType<GoodsType[]>(GoodsType.EquipedConsumables);
            return equipedConsumableGoodsItems.GetConfigs();
        }
        
        /// <summary>
        /// Performs no count check of its own, so a type with zero stock can still be placed in a
        /// slot through this call.
        /// </summary>
        public void ChangeEquipedConsumable(GoodsType consumableType, int slotIndex)
        {
            var equipedConsumableGoodsItems = (EquipedUsableGoodsItem)GetGoodsItemByType<GoodsType[]>(GoodsType.EquipedConsumables);
            equipedConsumableGoodsItems.ChangeConsumable(consumableType, slotIndex);
            eventController.RaiseEvent(equipedConsumableGoodsItems.GetGoodsItemEvent());
        }

        /// <summary>
        /// Uses Equals, so only exact equality counts: a value pushed above MaxValue returns false,
        /// and a null value throws.
        /// </summary>
        public bool IsReachedMaximumValue<T>(GoodsType goodType)
        {
            var item = GetGoodsItemByType<T>(goodType);
            return item.GetItemValue().Equals(item.MaxValue);
        }

        /// <summary>
        /// Throws when the type has no entry, and returns null without throwing when T does not
        /// match the stored item's type.
        /// </summary>
        private IGoodsItem<T> GetGoodsItemByType<T>(GoodsType goodType)
        {
            if (!goods.TryGetValue(goodType, out var goodItem))
                throw new Exception($"Can't found {nameof(IGoodsItem<Object>)} instance for type: {goodType}.");

            return goodItem as IGoodsItem<T>;
        }

        /// <summary>
        /// Called after every Set or Change, so itemManager.GetItemConfig is queried for each type
        /// changed that way, weapons and crates included.
        /// </summary>
        private void TryAutoequipConsumable(GoodsType goodType)
        {
            var itemInfo = itemManager.GetItemConfig(goodType);

            // Only goods usable in game are placed into slots; all others stop here.
            if (itemInfo.ItemUsageType != ItemUsageType.UseInGame)
                return;

            // Reads the count as int, so a zero or negative stock never gets auto-equipped.
            if (GetGoodsValue<int>(goodType) <= 0)
                return;

            var equipedConsumables = GetEquipedConsumables();
            int freeIndexIndex = -1;
            bool alreadyExist = false;
            
            // The loop stops at the first slot already holding this type and remembers the first
            // null slot. Example: slots [Grenades, null, null] with HealthPacks gives index 1;
            // with Grenades it finds a match at index 0 and changes nothing. A match after an
            // empty slot still blocks equipping.
            for(int i = 0; i < equipedConsumables.Length; i++)
            {
                if(equipedConsumables[i] != null && equipedConsumables[i].ItemType == goodType)
                {
                    alreadyExist = true;
                    break;
                }
                
                if(freeIndexIndex == -1 && equipedConsumables[i] == null)
                {
                    freeIndexIndex = i;
                }
            }
            
            if (freeIndexIndex != -1 && !alreadyExist)
            {
                // ChangeEquipedConsumable does not call back into this method, so auto-equipping
                // cannot recurse.
                ChangeEquipedConsumable(goodType, freeIndexIndex);
            }
        }
        
        /// <summary>
        /// Maps each GoodsType to the item class that PostResolved instantiates; None and any
        /// unmapped value throw ArgumentOutOfRangeException.
        /// </summary>
        private Type GoodsCastHelper(GoodsType goodType)
        {
            switch (goodType)
            {
                case GoodsType.Money:
                    return typeof(MoneyGoodsItem);
                case GoodsType.Crystalls:
                    return typeof(CrystallsGoodsItem);
                case GoodsType.HealthPacks:
                    return typeof(HealthPacksGoodsItem);
                case GoodsType.BronzeCrate:
                    return typeof(BronzeCratesGoodsItem);
                case GoodsType.SilverCrate:
                    return typeof(SilverCratesGoodsItem);
                case GoodsType.GoldCrate:
                    return typeof(GoldCratesGoodsItem);
                case GoodsType.Grenades:
                    return typeof(GrenadesGoodsItem);
                case GoodsType.EquipedWeapons:
                    return typeof(EquipedWeaponsGoodsItem);
                case GoodsType.BoughtWeapons:
                    return typeof(BoughtWeaponsGoodsItem);
                case GoodsType.BoughtUpgrades:
                    return typeof(BoughtUpgradesGoodsItem);
                case GoodsType.AmmoBag:
                    return typeof(AmmoBagGoodsItem);
                case GoodsType.EquipedConsumables:
                    return typeof(EquipedUsableGoodsItem);
                case GoodsType.SmallBattery:
                    return typeof(SmallBatteriesGoodsItem);
                case GoodsType.BigBattery:
                    return typeof(BigBatteriesGoodsItem);
                case GoodsType.Adrenalin:
                    return typeof(AdrenalinsGoodsItem);
                case GoodsType.QuadDamage:
                    return typeof(QuadDamageGoodsItem);
                default:
                    throw new ArgumentOutOfRangeException(nameof(goodType), goodType, null);
            }
        }
    }
}
