/*
 * Singleton inventory for a round. It cycles through the scenario's weapon pack and keeps
 * cartridge and carried ammo on the current weapon's config. It also runs timed reloads and uses
 * consumables from two equipped slots with cooldowns. PostResolved builds the event controller,
 * registers child usable items, loads the weapons and selects the first one, then subscribes
 * reload, weapon change and slot use to input events. Ammo changes, weapon switches and item use
 * are announced as inventory events to listeners added through AddListener.
 */
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Round.Input;
using Brarorix.Concept.Round.Inventory.UsableItems;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Scenario;
using Brarorix.Concept.Round.Shoot;
using Brarorix.Injectro.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Concept.Round.Inventory
{
    [Singleton]
    [PostResolveDependency(typeof(IScenarioManager), typeof(IInputManager), typeof(IGoodsManager))]
    public class InventoryManager : MonoBehaviour, IInventoryManager, IPostResolved
    {
        private EventController<InventoryEventBase> eventController;

        [Inject]
        private IGoodsManager goodsManager;
        [Inject]
        private IScenarioManager scenarioManager;
        [Inject]
        private IInputManager inputManager;
        [Inject]
        private IPlayerManager playerManager;
        [Inject]
        private ILoadSceneManager loadSceneManager;
        [Inject]
        private IShootManager shootManager;
        [Inject]
        private InjectroContext context;
        [Inject]
        private ISoundManager soundManager;

        private WeaponConfig[] weaponPack;
        /// <summary>
        /// Game time when the current reload ends; -1 means no reload is running.
        /// </summary>
        private float reloadStopTime = -1;
        /// <summary>
        /// Starts at -1 so the first SwitchWeapon selects index 0.
        /// </summary>
        private int currentWeaponIndex = -1;
        private readonly Dictionary<GoodsType, IUsableItem> consumables = new Dictionary<GoodsType, IUsableItem>();
        private ItemConfig[] equipedConsumables = {new ItemConfig(GoodsType.HealthPacks), new ItemConfig(GoodsType.AmmoBag)};
        /// <summary>
        /// Cooldown end per slot in DateTime ticks, where -1 means ready; only two entries exist,
        /// so slot indexes must be 0 or 1.
        /// </summary>
        private long[] cooldowns = { -1, -1 };

        private int reloadSoundID = -1;

        private WeaponConfig CurrentWeapon => weaponPack[currentWeaponIndex];
        /// <summary>
        /// Ammo lives on the WeaponConfig object itself, so each weapon in the pack keeps its own
        /// counts across switches.
        /// </summary>
        private int CartridgeAmmo
        {
            get => CurrentWeapon.CartrigeAmmo;
            set => CurrentWeapon.CartrigeAmmo = value;
        }

        private int CarriedAmmo
        {
            get => CurrentWeapon.CarriedAmmo;
            set => CurrentWeapon.CarriedAmmo = value;
        }

        private int CartrigeClipSize => (int) CurrentWeapon[WeaponStatType.CartrigeClipSize];
        private bool IsReloading => reloadStopTime != -1;
        /// <summary>
        /// A ReloadSpeed of 0.5 gives a reload lasting 2 seconds.
        /// </summary>
        private float ReloadTime => 1 / CurrentWeapon[WeaponStatType.ReloadSpeed];

        public void PostResolved()
        {
            // Created first because SwitchWeapon below raises an event through it.
            eventController = new EventController<InventoryEventBase>(loadSceneManager, true);
            InitConsumableItems();
            weaponPack = scenarioManager.GetActualWeapons();
            SwitchWeapon();
            // The lambdas ignore the raised value, so any raise of these types, including 0 from a
            // logical release, triggers the action.
            inputManager.SubscribeToInputEvent(InputType.Reload, (f) => StartReloading());
            inputManager.SubscribeToInputEvent(InputType.ChangeWeapon, (f) => SwitchWeapon());
            inputManager.SubscribeToInputEvent(InputType.UseConsumableSlotOne, (f) => UseSlot(0));
            inputManager.SubscribeToInputEvent(InputType.UseConsumableSlotTwo, (f) => UseSlot(1));
        }

        public bool AvaibleToShoot()
        {
            // An empty cartridge with spare ammo starts a reload here, and shooting is refused
            // until that reload finishes.
            if (CartridgeAmmo == 0 && CarriedAmmo > 0)
            {
                StartReloading();
            }
            return CartridgeAmmo >= 1 && !IsReloading;
        }

        public void DecreaseAmmo()
        {
            if (CartridgeAmmo < 1)
            {
                return;
            }

            CartridgeAmmo -= 1;
            eventController.RaiseEvent(new InventoryEventCartridgeAmmo {Value = CartridgeAmmo});
        }

        public void UseSlot(int slotIndex)
        {
            var equipedItem = equipedConsumables[slotIndex];
            // Skips an empty slot, an item the player has none of, or a slot still on cooldown.
            if (equipedItem == null || equipedItem.ItemType == GoodsType.None 
                || goodsManager.GetGoodsValue<int>(equipedItem.ItemType)<1 || cooldowns[slotIndex] > System.DateTime.Now.Ticks )
            {
                return;
            }

            // UsingCooldown is in seconds and one second is 10,000,000 ticks, so a cooldown of 2.5
            // adds 25,000,000 ticks.
            cooldowns[slotIndex] = System.DateTime.Now.Ticks + (long)(equipedItem.UsingCooldown * 10000000);
            UseItem(equipedItem.ItemType);
        }

        public void UseBonus(GoodsType goodType)
        {
            IUsableItem item;
            if (!consumables.TryGetValue(goodType, out item))
            {
                // Thrown when no child usable item was registered for this goods type.
                throw new Exception($"Can't find usable item of type {goodType}");
            }

            item.UseItem();
        }

        public void AddAmmo(int amount)
        {
            CarriedAmmo += amount;
            eventController.RaiseEvent(new InventoryEventCarriedAmmo {Value = CarriedAmmo});
        }

        public long GetEquipedItemColldownEnd(int slotIndex)
        {
            return cooldowns[slotIndex];
        }

        public WeaponConfig GetCurrentWeaponConfig()
        {
            return CurrentWeapon;
        }

        public void AddListener(InventoryEventBase baseEvent, Action<InventoryEventBase> action,
            EventContextType eventContextType = EventContextType.Scene)
        {
            eventController.AddListener(baseEvent, action, eventContextType);
        }

        public void RemoveListener(InventoryEventBase baseEvent, Action<InventoryEventBase> action,
            EventContextType eventContextType = EventContextType.Scene)
        {
            eventController.RemoveListener(baseEvent, action, eventContextType);
        }

        private void Update()
        {
            // The reload ends on the first frame whose game time reaches the stop time.
            if (reloadStopTime > 0 && Time.time >= reloadStopTime)
            {
                FinishReloading();
            }
        }

        private void InitConsumableItems()
        {
            // Inactive children are included; two items reporting the same type would make Add
            // throw.
            var consumablesItems = GetComponentsInChildren<IUsableItem>(true);
            foreach (var item in consumablesItems)
            {
                consumables.Add(item.GetItemType(), item);
                item.InitItem(context);
            }

            // Replaces the default health-pack and ammo-bag slots with the goods manager's
            // equipped items.
            equipedConsumables = goodsManager.GetEquipedConsumables();
        }

        private void StartReloading()
        {
            // Refuses while a reload runs, when no spare ammo remains, or when the cartridge is
            // already full.
            if (reloadStopTime > 0 || CarriedAmmo == 0 || CartridgeAmmo == CartrigeClipSize)
            {
                return;
            }

            reloadStopTime = Time.time + ReloadTime;
            playerManager.PlayerReload();
            reloadSoundID = soundManager.Play(CurrentWeapon.RechargeSound, playerManager.GetProjectionMuzzlePoint());
        }

        private void FinishReloading()
        {
            // Pools both counts and refills the cartridge from the pool. With clip 30, cartridge 5
            // and carried 40, the result is cartridge 30 and carried 15. With carried 10 instead,
            // the result is cartridge 15 and carried 0.
            CarriedAmmo += CartridgeAmmo;
            CartridgeAmmo = CartrigeClipSize >= CarriedAmmo ? CarriedAmmo : CartrigeClipSize;
            CarriedAmmo -= CartridgeAmmo;
            eventController.RaiseEvent(new InventoryEventCartridgeAmmo { Value = CartridgeAmmo });
            eventController.RaiseEvent(new InventoryEventCarriedAmmo { Value = CarriedAmmo });
            // Clears the stop time so the next reload can start, and stops the reload sound if one
            // was started.
            AbortReloading();
        }

        private void AbortReloading()
        {
            reloadStopTime = -1;
            if (reloadSoundID != -1)
            {
                soundManager.Stop(reloadSoundID);
            }
        }

        private void SwitchWeapon()
        {
            var weaponRackLength = weaponPack.Length;
            // An empty pack makes this integer modulo throw DivideByZeroException.
            currentWeaponIndex = (currentWeaponIndex + 1) % weaponRackLength;
            if (CurrentWeapon == null)
            {
                // A null slot is skipped by scanning forward with wraparound; if every slot is
                // null the exception below is thrown.
                SetNextWeaponIndex();
            }

            if (CurrentWeapon == null)
            {
                throw new System.Exception("No equipped weapons");
            }
            // Switching cancels any reload in progress without moving ammo into the cartridge.
            AbortReloading();
            playerManager.SetWeapon(CurrentWeapon);
            shootManager.WeaponChanged();
            eventController.RaiseEvent(new InventoryEventChangeWeapon { Value = CurrentWeapon });
        }

        private void SetNextWeaponIndex()
        {
            var weaponRackLength = weaponPack.Length;
            var startIndex = currentWeaponIndex;
            // With three slots, start index 1 and slot 1 empty, the loop checks 1 then 2 and stops
            // at the first non-null weapon.
            for (int i = startIndex; i < weaponRackLength + startIndex; i++)
            {
                currentWeaponIndex = i % weaponRackLength;
                if (CurrentWeapon != null)
                {
                    break;
                }
            }
        }

        private void UseItem(GoodsType goodType)
        {
            // The goods count is lowered before the item's effect runs and before the used event
            // is raised.
            goodsManager.ChangeGoodsValue(goodType, -1);
            UseBonus(goodType);
            eventController.RaiseEvent(new InventoryEventItemUsed { Value = goodType });
        }
    }
}
