/*
 * Integration tests for the round inventory: each test replaces the scenario, player, input, goods
 * and pool services with NSubstitute doubles, registers them through Injectro.Core.Mocks and only
 * then loads the inventory test scene. After loading, the tests fetch the inventory and input
 * beans from the scene context and drive them, either by calling the inventory directly or by
 * raising input events through the input double. Assertions then check the weapon configs and the
 * calls and events the inventory produced. The goods and input doubles keep their own state in
 * dictionaries captured by their lambdas, so the order of set, subscribe and raise calls matters.
 * A teardown clears scene roots and restores time scale between tests.
 */
using NSubstitute;
using NSubstitute.Core;
using Brarorix.Concept.Common;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Global.Goods.Test;
using Brarorix.Concept.Round.Input;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Scenario;
using Brarorix.Concept.Round.Shoot;
using Brarorix.Concept.Round.Inventory.UsableItems;
using NUnit.Framework;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Round.Inventory.Test
{
    /// <summary>
    /// Each test sets up its doubles, then yields LoadScene, then reads beans from the inherited
    /// context; registering a double after LoadScene would come too late for scene construction.
    /// </summary>
    public class InventoryManagerTest : Injectro.Test.Integration.BaseLoadSceneForTest
    {
        protected override string SceneName => "InventoryTestScene";

        /// <summary>
        /// Primary weapon used by the first test and returned by the goods double for bought slot
        /// 0: a full 20-round clip, clip size 20 and 200 carried rounds, which the ammo assertions
        /// below count down from.
        /// </summary>
        WeaponConfig weapon1 = new WeaponConfig
        {
            CartrigeAmmo = 20,
            CarriedAmmo = 200,
            Stats = new WeaponStat[]
            {
                new WeaponStat
                {
                    StatType = WeaponStatType.Damage,
                    Value = 100
                },
                new WeaponStat
                {
                    StatType = WeaponStatType.CartrigeClipSize,
                    Value = 20
                },
                new WeaponStat
                {
                    StatType = WeaponStatType.ReloadSpeed,
                    Value = 1
                },
            }
        };

        /// <summary>
        /// Secondary weapon returned for bought slot 1: damage 200 and a 10-round clip with 100
        /// carried, so the tests can tell which weapon is current from damage alone.
        /// </summary>
        WeaponConfig weapon2 = new WeaponConfig
        {
            CartrigeAmmo = 10,
            CarriedAmmo = 100,
            Stats = new WeaponStat[]
            {
                new WeaponStat
                {
                    StatType = WeaponStatType.Damage,
                    Value = 200
                },
                new WeaponStat
                {
                    StatType = WeaponStatType.CartrigeClipSize,
                    Value = 10
                },
                new WeaponStat
                {
                    StatType = WeaponStatType.ReloadSpeed,
                    Value = 1
                },
            }
        };

        /// <summary>
        /// Walks one sequence of firing, reloading and switching weapons, where each assertion
        /// depends on the ammo left by the steps before it.
        /// </summary>
        [UnityTest]
        public IEnumerator Weapon_change_and_ammo_managment()
        {
            //Arrange
            var scenarioManager = Substitute.For<IScenarioManager>();
            // Weapon order matters: the first entry is expected to be current after load, hence
            // damage 100 below.
            scenarioManager
                .GetActualWeapons()
                .Returns(new WeaponConfig[] { weapon1, weapon2 });

            Injectro.Core.Mocks.Add<IScenarioManager>(scenarioManager);

            var playerManager = Substitute.For<IPlayerManager>();
            playerManager
                .AvaibleToShoot()
                .Returns(true);

            Injectro.Core.Mocks.Add<IPlayerManager>(playerManager);

            MockInputManager();

            yield return LoadScene();

            IInventoryManager inventoryManager = context.GetBean<IInventoryManager>();
            IInputManager inputManager = context.GetBean<IInputManager>();

            Assert.That(inventoryManager.GetCurrentWeaponConfig()[WeaponStatType.Damage], Is.EqualTo(100));
            Assert.That(inventoryManager.GetCurrentWeaponConfig().CarriedAmmo, Is.EqualTo(200));

            // Firing exactly the clip size of 20 empties weapon1's cartridge.
            for (int i = 0; i < 20; i++)
            {
                inventoryManager.DecreaseAmmo();
            }

            Assert.That(inventoryManager.GetCurrentWeaponConfig().CartrigeAmmo, Is.EqualTo(0));
            // Called for its side effect on an empty clip; the wait of 1.5 seconds is longer than
            // the ReloadSpeed value of 1 so the reload can finish.
            inventoryManager.AvaibleToShoot();
            yield return new WaitForSeconds(1.5f);

            // Reload refills to clip size 20 and takes those 20 from carried ammo: 200 - 20 = 180.
            Assert.That(inventoryManager.GetCurrentWeaponConfig().CartrigeAmmo, Is.EqualTo(20));

            Assert.That(inventoryManager.GetCurrentWeaponConfig().CarriedAmmo, Is.EqualTo(180));

            //Перезарядка, когда патронов в обойме меньше максимальноо 
            for (int i = 0; i < 5; i++)
            {
                // Leaves 15 rounds in weapon1's clip, so a reload here would need only 5.
                inventoryManager.DecreaseAmmo();
            }

            //Двойное нажатие кнопки на перезарядку подряд не вызывает анимированую перезарядку дважды
            inputManager.RaiseInputEvent(InputType.Reload);
            // Switching right after the reload presses, without waiting, is expected to leave
            // weapon1 unreloaded; the later check of 15 rounds on switching back depends on this.
            inputManager.RaiseInputEvent(InputType.Reload);
            //Проверка смены оружия, при условии что ячейка 1 заполнена
            inputManager.RaiseInputEvent(InputType.ChangeWeapon);

            Assert.That(inventoryManager.GetCurrentWeaponConfig()[WeaponStatType.Damage], Is.EqualTo(200));
            // weapon2 is reported with its full 10-round clip.
            Assert.That(inventoryManager.GetCurrentWeaponConfig().CartrigeAmmo, Is.EqualTo(10));

            //Проверка неактивного состояния перезарядки 
            //Уменьшение количества патронов за время перезарядки 
            for (int i = 0; i < 5; i++)
            {
                inventoryManager.DecreaseAmmo();
            }
            // 10 - 5 = 5 rounds left in weapon2's clip.
            Assert.That(inventoryManager.GetCurrentWeaponConfig().CartrigeAmmo, Is.EqualTo(5));

            //Проверка срабатавшей перезарядки при наличии нехватки патронов
            inputManager.RaiseInputEvent(InputType.Reload);

            yield return new WaitForSeconds(1.5f);

            // The reload tops up only the missing 5 rounds, so carried ammo goes from 100 to 95
            // rather than losing a full clip.
            Assert.That(inventoryManager.GetCurrentWeaponConfig().CartrigeAmmo, Is.EqualTo(10));
            Assert.That(inventoryManager.GetCurrentWeaponConfig().CarriedAmmo, Is.EqualTo(95));

            inputManager.RaiseInputEvent(InputType.ChangeWeapon); 
            Assert.That(inventoryManager.GetCurrentWeaponConfig()[WeaponStatType.Damage], Is.EqualTo(100));
            // Back on weapon1 the clip still holds 15, the count left before the interrupted
            // reload.
            Assert.That(inventoryManager.GetCurrentWeaponConfig().CartrigeAmmo, Is.EqualTo(15));

            //Проверка приходоташихся вызовов
            playerManager.Received(3).PlayerReload();
            // Three reloads are expected: the one after emptying weapon1, one for the double
            // press, and the one on weapon2.
            yield return null;
        }

        /// <summary>
        /// Exercises each consumable type through the slots supplied by the goods double, where
        /// slot 0 starts as health packs and slot 1 as None.
        /// </summary>
        [UnityTest]
        public IEnumerator Usable_items()
        {
            //Arrange
            var scenarioManager = Substitute.For<IScenarioManager>();
            // Both weapons here use clip size 20 and no ReloadSpeed stat; only the first weapon's
            // carried ammo is asserted.
            scenarioManager
                .GetActualWeapons()
                .Returns(new WeaponConfig[]
                {
                    new WeaponConfig
                    {
                        ID = 0,
                        CartrigeAmmo = 20,
                        CarriedAmmo = 200,
                        Stats = new WeaponStat[]
                        {
                            new WeaponStat
                            {
                                StatType = WeaponStatType.Damage,
                                Value = 100
                            },
                            new WeaponStat
                            {
                                StatType = WeaponStatType.CartrigeClipSize,
                                Value = 20
                            },
                        }
                    },
                    new WeaponConfig
                    {
                        ID = 1,
                        CartrigeAmmo = 10,
                        CarriedAmmo = 100,
                        Stats = new WeaponStat[]
                        {
                            new WeaponStat
                            {
                                StatType = WeaponStatType.Damage,
                                Value = 200
                            },
                            new WeaponStat
                            {
                                StatType = WeaponStatType.CartrigeClipSize,
                                Value = 20
                            },
                        }
                    }
                });

            Injectro.Core.Mocks.Add<IScenarioManager>(scenarioManager);

            var playerManager = Substitute.For<IPlayerManager>();
            playerManager
                .AvaibleToShoot()
                .Returns(true);

            Injectro.Core.Mocks.Add<IPlayerManager>(playerManager);

            var shootManager = Substitute.For<IShootManager>();
            Injectro.Core.Mocks.Add<IShootManager>(shootManager);

            MockInputManager();
            MockGoodsManager();
            var poolManager = MockPoolManager();

            //Act
            yield return LoadScene();

            IInventoryManager inventoryManager = context.GetBean<IInventoryManager>();
            IGoodsManager goodsManager = context.GetBean<IGoodsManager>();
            IInputManager inputManager = context.GetBean<IInputManager>();

            //Assert
            Assert.That(inventoryManager.GetCurrentWeaponConfig().CarriedAmmo, Is.EqualTo(200));

            //Хилбокс
            goodsManager.HealthPacks++;
            // Slot 0 holds health packs in the goods double, so one pack yields one heal of 50.
            inventoryManager.UseSlot(0);
            playerManager.Received(1).HealPlayer(50);

            goodsManager.HealthPacks++;
            inputManager.RaiseInputEvent(InputType.UseConsumableSlotOne);
            playerManager.Received(2).HealPlayer(50);

            inputManager.RaiseInputEvent(InputType.UseConsumableSlotOne);
            // No packs remain after two uses, so the heal count must stay at 2.
            playerManager.Received(2).HealPlayer(50);


            //Сумка боеприпасов
            goodsManager.AmmoBags += 2;
            inputManager.RaiseInputEvent(InputType.UseConsumableSlotTwo);
            // Slot two is still None, so the ammo bag is not used and carried ammo stays at 200.
            Assert.That(inventoryManager.GetCurrentWeaponConfig().CarriedAmmo, Is.EqualTo(200));
            goodsManager.ChangeEquipedConsumable(GoodsType.AmmoBag, 1);
            inputManager.RaiseInputEvent(InputType.UseConsumableSlotTwo);
            // Each ammo bag adds 100 carried rounds: 200 to 300, then 300 to 400 with the second
            // bag.
            Assert.That(inventoryManager.GetCurrentWeaponConfig().CarriedAmmo, Is.EqualTo(300));
            inputManager.RaiseInputEvent(InputType.UseConsumableSlotTwo);
            Assert.That(inventoryManager.GetCurrentWeaponConfig().CarriedAmmo, Is.EqualTo(400));


            //Гранаты
            goodsManager.Grenades++;
            goodsManager.ChangeEquipedConsumable(GoodsType.Grenades, 0);
            inputManager.RaiseInputEvent(InputType.UseConsumableSlotOne);
            playerManager.Received(1).PlayItemUsingAnimation(GoodsType.Grenades);
            // The grenade is not taken from the pool at once; only after the 0.3 second wait is
            // the pool asked for an instance, which the pool double clones from the passed prefab.
            poolManager.DidNotReceive().GetFromPool<GrenadeInstance>(Arg.Any<GrenadeInstance>());
            yield return new WaitForSeconds(.3f);
            poolManager.Received().GetFromPool<GrenadeInstance>(Arg.Any<GrenadeInstance>());
            // Heal count is still 2, confirming a grenade in slot 0 does not heal.
            playerManager.Received(2).HealPlayer(50);


            //Четвертной урон
            goodsManager.QuadDamage++;
            goodsManager.ChangeEquipedConsumable(GoodsType.QuadDamage, 0);
            inputManager.RaiseInputEvent(InputType.UseConsumableSlotOne);
            playerManager.Received(1).PlayItemUsingAnimation(GoodsType.QuadDamage);

            // Only that a multiplier was set is checked; the value itself is not constrained.
            shootManager.Received().SetDamageMultiplier(Arg.Any<float>());


            //Адренал
            goodsManager.Adrenalin++;
            goodsManager.ChangeEquipedConsumable(GoodsType.Adrenalin, 0);
            inputManager.RaiseInputEvent(InputType.UseConsumableSlotOne);
            playerManager.Received(1).PlayItemUsingAnimation(GoodsType.Adrenalin);
            // Adrenalin changes Time.timeScale at once and is expected back to 1 after about one
            // second of waiting.
            Assert.That(Time.timeScale, Is.Not.EqualTo(1));
            yield return new WaitForSeconds(1.1f);
            Assert.That(Time.timeScale, Is.EqualTo(1));
            yield return null;
        }

        /// <summary>
        /// Counts inventory events through an NSubstitute receiver; with a single scenario weapon
        /// the counts depend on which slot uses actually succeed.
        /// </summary>
        [UnityTest]
        public IEnumerator Inventory_events()
        {
            //Arrange
            var scenarioManager = Substitute.For<IScenarioManager>();
            scenarioManager
                .GetActualWeapons()
                .Returns(new WeaponConfig[]
                {
                    new WeaponConfig
                    {
                        CartrigeAmmo = 20,
                        CarriedAmmo = 200,
                        Stats = new WeaponStat[]
                        {
                            new WeaponStat
                            {
                                StatType = WeaponStatType.Damage,
                                Value = 100
                            },
                            new WeaponStat
                            {
                                StatType = WeaponStatType.CartrigeClipSize,
                                Value = 20
                            },
                            new WeaponStat
                            {
                                StatType = WeaponStatType.ReloadSpeed,
                                Value = 1
                            },
                        }
                    }
                });

            Injectro.Core.Mocks.Add<IScenarioManager>(scenarioManager);

            var playerManager = Substitute.For<IPlayerManager>();
            playerManager
                .AvaibleToShoot()
                .Returns(true);

            Injectro.Core.Mocks.Add<IPlayerManager>(playerManager);

            var eventReciever = Substitute.For<IEventTestReciever>();

            MockGoodsManager();
            MockInputManager();
            MockPoolManager();

            yield return LoadScene();

            IInventoryManager inventoryManager = context.GetBean<IInventoryManager>();
            IInputManager inputManager = context.GetBean<IInputManager>();
            IGoodsManager goodsManager = context.GetBean<IGoodsManager>();

            //Подписка
            inventoryManager.AddListener(new InventoryEventItemUsed(), (InventoryEventBase baseInventoryEvent) => eventReciever.OnInventoryEventItemUsed(), EventContextType.Scene);
            // Each listener ignores the event object and records only that it fired, so the
            // assertions count deliveries per event type.
            inventoryManager.AddListener(new InventoryEventChangeWeapon(), (InventoryEventBase baseInventoryEvent) => eventReciever.OnInventoryEventChangeWeapon(), EventContextType.Scene);
            inventoryManager.AddListener(new InventoryEventCartridgeAmmo(), (InventoryEventBase baseInventoryEvent) => eventReciever.OnInventoryEventCartridgeAmmo(), EventContextType.Scene);
            inventoryManager.AddListener(new InventoryEventCarriedAmmo(), (InventoryEventBase baseInventoryEvent) => eventReciever.OnInventoryEventCariedAmmo(), EventContextType.Scene);

            //Проверка вызова события использования экипированных предметов
            goodsManager.AmmoBags++;
            goodsManager.HealthPacks++;
            goodsManager.Grenades++;
            // Health pack in slot one is used; slot two is still None and produces nothing.
            inputManager.RaiseInputEvent(InputType.UseConsumableSlotOne);
            inputManager.RaiseInputEvent(InputType.UseConsumableSlotTwo);
            goodsManager.ChangeEquipedConsumable(GoodsType.AmmoBag, 1);
            inputManager.RaiseInputEvent(InputType.UseConsumableSlotTwo);
            goodsManager.ChangeEquipedConsumable(GoodsType.Grenades, 0);
            inputManager.RaiseInputEvent(InputType.UseConsumableSlotOne);
            // Three uses succeed: health pack, ammo bag and grenade; only the ammo bag changes
            // carried ammo, hence one carried-ammo event.
            eventReciever.Received(3).OnInventoryEventItemUsed();
            eventReciever.Received(1).OnInventoryEventCariedAmmo();

            //Проверка вызова события о трате патронов в обойме
            for (int i = 0; i < 5; i++)
            {
                inventoryManager.DecreaseAmmo();
            }
            // One cartridge event is expected per round fired.
            eventReciever.Received(5).OnInventoryEventCartridgeAmmo();

            //Проверка вызова события смены оружия
            for (int i = 0; i < 3; i++)
            {
                inputManager.RaiseInputEvent(InputType.ChangeWeapon);
            }
            // Each switch press is expected to raise one change event, three in total.
            eventReciever.Received(3).OnInventoryEventChangeWeapon();

            //Проверка вызова события о перезарядки обоймы на максимум используя доступные запасные патроны
            inputManager.RaiseInputEvent(InputType.Reload);
            yield return new WaitForSeconds(1.5f);
            // The reload adds one cartridge event to the earlier five, and one carried-ammo event
            // to the ammo bag's one.
            eventReciever.Received(6).OnInventoryEventCartridgeAmmo();
            eventReciever.Received(2).OnInventoryEventCariedAmmo();
            yield return null;
        }

        /// <summary>
        /// Destroys only root objects, since children go with their parent; the null check skips
        /// objects already destroyed earlier in the loop, which Unity compares equal to null.
        /// </summary>
        [TearDown]
        public void DestroyEveryObject()
        {
            var objects = Object.FindObjectsOfType<GameObject>();
            var i = 0;
            foreach (var o in objects)
            {
                if (o == null)
                {
                    continue;
                }
                if (o.transform.parent == null)
                {
                    Object.DestroyImmediate(o);
                    i++;
                }
            }
            Debug.LogFormat("{0} objects destroyed", i);
            // Restoring time scale keeps an adrenalin effect from leaking into the next test if a
            // test stopped early.
            Time.timeScale = 1;
        }

        /// <summary>
        /// The pool double hands out a fresh clone of the prefab passed to GetFromPool and destroys
        /// instances given back, so grenades behave as real scene objects without a pool.
        /// </summary>
        IPoolManager MockPoolManager()
        {
            IPoolManager poolManager = Substitute.For<IPoolManager>();

            Brarorix.Injectro.Core.Mocks.Add<IPoolManager>(poolManager);

            poolManager
                .GetFromPool<GrenadeInstance>((Arg.Any<GrenadeInstance>()))
                .Returns(args => UnityEngine.GameObject.Instantiate((args[0] as GrenadeInstance).gameObject).GetComponent<GrenadeInstance>());

            poolManager
                .When(manager => manager.ReturnToPool(Arg.Any<GrenadeInstance>()))
                .Do(args => UnityEngine.GameObject.Destroy((args[0] as GrenadeInstance).gameObject));

            return poolManager;
        }

        /// <summary>
        /// Goods values live in the captured goodValues dictionary: SetGoodsValue creates or
        /// overwrites an entry, ChangeGoodsValue adds to one and GetGoodsValue reads it, returning
        /// 0 for a type never set.
        /// </summary>
        void MockGoodsManager()
        {
            Dictionary<GoodsType, int> goodValues = new Dictionary<GoodsType, int>();

            IGoodsManagerForMock goodsManager = Substitute.For<IGoodsManagerForMock>();
            ItemConfig[] consumables = new ItemConfig[]
            {
                new ItemConfig(GoodsType.HealthPacks),
                new ItemConfig(GoodsType.None)
            };

            // Every ItemConfig the double creates, here and in ChangeEquipedConsumable, gets
            // UsingCooldown -1.
            consumables[0].UsingCooldown = consumables[1].UsingCooldown = -1;
            goodsManager
                .When(meneger => meneger.SetGoodsValue(Arg.Any<GoodsType>(), Arg.Any<object>()))
                .Do(info =>
            {
                GoodsType type = (GoodsType)info[0];
                if (!goodValues.ContainsKey(type))
                {
                    goodValues.Add(type, 0);
                }
                // The value arrives as object and is cast to int, so it must be a boxed int.
                goodValues[type] = (int)info[1];

            });

            goodsManager
                .When(manager => manager.ChangeGoodsValue(Arg.Any<GoodsType>(), Arg.Any<object>()))
                .Do(info =>
            {
                // ChangeGoodsValue indexes the dictionary directly, so it needs a prior
                // SetGoodsValue for that type; otherwise the indexer throws.
                goodValues[(GoodsType)info[0]] += (int)info[1];
            });

            goodsManager
                .GetEquipedConsumables()
                .Returns(info => consumables);

            goodsManager
                .GetBoughtWeaponConfig(0)
                .Returns(weapon1);

            goodsManager
                .GetBoughtWeaponConfig(1)
                .Returns(weapon2);

            goodsManager
                .When(manager => manager.ChangeEquipedConsumable(Arg.Any<GoodsType>(), Arg.Any<int>()))
                .Do(info =>
            {
                // The second argument is the slot index into the two-element array, so only 0 and
                // 1 are valid.
                consumables[(int)info[1]] = new ItemConfig((GoodsType)info[0]);
                consumables[(int)info[1]].UsingCooldown = -1;
            });

            goodsManager
                .GetGoodsValue<int>(Arg.Any<GoodsType>())
                .Returns(info => !goodValues.ContainsKey((GoodsType)info[0]) ? 0 : goodValues[(GoodsType)info[0]]);

            Brarorix.Injectro.Core.Mocks.Add<IGoodsManagerForMock>(goodsManager);
        }

        /// <summary>
        /// Subscriptions are stored as one multicast delegate per input type; raising calls every
        /// handler subscribed to that type.
        /// </summary>
        void MockInputManager()
        {
            Dictionary<InputType, System.Action<float>> actions = new Dictionary<InputType, System.Action<float>>();

            IInputManager inputManager = Substitute.For<IInputManager>();


            inputManager
                .When(manager => manager.SubscribeToInputEvent(Arg.Any<InputType>(), Arg.Any<System.Action<float>>()))
                .Do(info =>
                {
                    InputType key = (InputType)info[0];
                    if (!actions.ContainsKey(key))
                    {
                        // A null entry is added first so the += below has a key to combine into.
                        actions.Add(key, null);
                    }
                    actions[key] += (System.Action<float>)info[1];
                });

            // Only calls whose last argument is true are intercepted; raising a type nobody
            // subscribed to throws on the missing key.
            inputManager
                .When(manager => manager.RaiseInputEvent(Arg.Any<InputType>(), Arg.Any<float>(), true))
                .Do(info =>
                {
                    actions[(InputType)info[0]]((float)info[1]);
                });

            Brarorix.Injectro.Core.Mocks.Add<IInputManager>(inputManager);
        }

        /// <summary>
        /// Receiver interface substituted in the events test so NSubstitute can count how often
        /// each inventory event fired.
        /// </summary>
        public interface IEventTestReciever
        {
            void OnInventoryEventItemUsed();
            void OnInventoryEventChangeWeapon();
            void OnInventoryEventCartridgeAmmo();
            void OnInventoryEventCariedAmmo();
        }
    }
}
