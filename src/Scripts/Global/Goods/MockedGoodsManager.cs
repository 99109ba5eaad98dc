/*
 * Implements IGoodsManager as a Unity component that forwards every call to an injected
 * IGoodsManagerForMock, so tests can substitute that interface and check which goods operations
 * were requested. The named int properties are shorthands that route through GetGoodsValue<int>
 * and SetGoodsValue<int> with a fixed GoodsType, so they reach the mock by the same path as a
 * direct generic call. Listener, weapon, upgrade and consumable methods pass their arguments
 * through unchanged and return whatever the mock returns. The mock field must be injected before
 * any member is used.
 */
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Concept.Global.Goods.Test
{

	public class MockedGoodsManager : MonoBehaviour, IGoodsManager
	{
		/// <summary>
		/// Filled by the injection container; every member dereferences it, so touching the
		/// component before injection throws a NullReferenceException.
		/// </summary>
		[Inject]
		IGoodsManagerForMock mock; 

		#region Money
		public int Money
		{
			get { return GetGoodsValue<int>(GoodsType.Money); }
			set { SetGoodsValue<int>(GoodsType.Money, value); }
		}
		#endregion


		#region Crystalls
		public int Crystalls
		{
			get { return GetGoodsValue<int>(GoodsType.Crystalls); }
			set { SetGoodsValue<int>(GoodsType.Crystalls, value); }
		}
		#endregion

		#region HealthPacks
		public int HealthPacks
		{
			get { return GetGoodsValue<int>(GoodsType.HealthPacks); }
			set { SetGoodsValue<int>(GoodsType.HealthPacks, value); }
		}
		#endregion

		#region AmmoBags
		public int AmmoBags
		{
			get { return GetGoodsValue<int>(GoodsType.AmmoBag); }
			set { SetGoodsValue<int>(GoodsType.AmmoBag, value); }
		}
		#endregion

		#region Chests
		/// <summary>
		/// Chests reads and writes the BronzeCrate entry rather than a type of its own, so both
		/// names share one stored value.
		/// </summary>
		public int Chests
		{
			get { return GetGoodsValue<int>(GoodsType.BronzeCrate); }
			set { SetGoodsValue<int>(GoodsType.BronzeCrate, value); }
		}
		#endregion

		#region Grenades
		public int Grenades
		{
			get { return GetGoodsValue<int>(GoodsType.Grenades); }
			set { SetGoodsValue<int>(GoodsType.Grenades, value); }
		}
		#endregion

		#region Adrenalin
		public int Adrenalin
		{
			get { return GetGoodsValue<int>(GoodsType.Adrenalin); }
			set { SetGoodsValue<int>(GoodsType.Adrenalin, value); }
		}
		#endregion

		#region QuadDamage
		public int QuadDamage
		{
			get { return GetGoodsValue<int>(GoodsType.QuadDamage); }
			set { SetGoodsValue<int>(GoodsType.QuadDamage, value); }
		}
		#endregion 	

		#region Listener
		/// <summary>
		/// Event-instance overloads; the mock keeps the subscriptions, so add and remove must go
		/// through the same mock instance.
		/// </summary>
		public void AddListener(GoodsEventBase baseEvent, Action<GoodsEventBase> action, EventContextType eventContextType = EventContextType.Scene) {
			mock.AddListener(baseEvent, action, eventContextType);
		}
		public void RemoveListener(GoodsEventBase baseEvent, Action<GoodsEventBase> action, EventContextType eventContextType = EventContextType.Scene) {
			mock.RemoveListener(baseEvent, action, eventContextType);
		}
		#endregion

		#region GoodsManager
		/// <summary>
		/// Generic overload keyed by GoodsType instead of an event instance; the type argument T is
		/// handed to the mock unchanged.
		/// </summary>
		public void AddListener<T>(GoodsType goodType, Action<GoodsEventBase> action, EventContextType eventContextType = EventContextType.Scene) {
			mock.AddListener<T>(goodType, action, eventContextType);
		}
		public void RemoveListener<T>(GoodsType goodType, Action<GoodsEventBase> action, EventContextType eventContextType = EventContextType.Scene) {
			mock.RemoveListener<T>(goodType, action, eventContextType);
		}

		public T GetGoodsValue<T>(GoodsType goodType) {
			return mock.GetGoodsValue<T>(goodType);
		}
		public void SetGoodsValue<T>(GoodsType goodType, T value) {
			mock.SetGoodsValue<T>(goodType, value);
		}
		public void ChangeGoodsValue<T>(GoodsType goodType, T amount) {
			mock.ChangeGoodsValue<T>(goodType, amount);
		}
		/// <summary>
		/// Forwards goodType and countOrId untouched; IAPManagerTest expects this call with
		/// GoodsType.Money and 1 after buying the Credits offer.
		/// </summary>
		public void GiveUniversalReward(GoodsType goodType, int countOrId) {
			mock.GiveUniversalReward(goodType, countOrId);
		}

		public T GetMaximumValue<T>(GoodsType goodType) {
			return mock.GetMaximumValue<T>(goodType);
		}
		public T GetMinimumValue<T>(GoodsType goodType) {
			return mock.GetMinimumValue<T>(goodType);
		}

		# region EquippedWeapon managing
		/// <summary>
		/// Returns the mock's array itself, so a caller that edits it edits whatever the mock
		/// holds.
		/// </summary>
		public WeaponConfig[] GetEquippedWeapons() {
			return mock.GetEquippedWeapons();
		}
		# endregion

		# region BoughtWeapon managing
		public List<WeaponConfig> GetBoughtWeapons() {
			return mock.GetBoughtWeapons();
		}
		public WeaponConfig GetBoughtWeaponConfig(int WeaponID) {
			return mock.GetBoughtWeaponConfig(WeaponID);
		}
		public void AddBoughtWeapon(int weaponID) {
			mock.AddBoughtWeapon(weaponID);
		}
		# endregion

		# region WeaponUpgrade managing
		public int[] GetWeaponUpgradesLevels(int weaponID) {
			return mock.GetWeaponUpgradesLevels(weaponID);
		}
		public bool UpgradeInProgress(UpgradeProgressInfo progressInfo) {
			return mock.UpgradeInProgress(progressInfo);
		}
		public void ChangeWeaponUpgrades(int weaponID, int[] upgradesLevels) {
			mock.ChangeWeaponUpgrades(weaponID, upgradesLevels);
		}
		public void AddUpgradeToProgressList(UpgradeProgressInfo progressInfo) {
			mock.AddUpgradeToProgressList(progressInfo);
		}

		public HashSet<UpgradeProgressInfo> GetUpgradesInProgress() {
			return mock.GetUpgradesInProgress();
		}
		public void RemoveUpgradeFromProgressList(UpgradeProgressInfo progressInfo) {
			mock.RemoveUpgradeFromProgressList(progressInfo);
		}

		# endregion

		# region Equiped weapons managing
		public void ChangeEquipedWeapons(int weaponId, int slotIndex) {
			mock.ChangeEquipedWeapons(weaponId, slotIndex);
		}
		# endregion

		#region Equiped Consumables
		public Items.ItemConfig[] GetEquipedConsumables() {
			return mock.GetEquipedConsumables();
		}
		public void ChangeEquipedConsumable(GoodsType consumableType, int slotIndex) {
			mock.ChangeEquipedConsumable(consumableType, slotIndex);
		}
		#endregion

		public bool IsReachedMaximumValue<T>(GoodsType goodType) {
				return mock.IsReachedMaximumValue<T>(goodType);
		}
		#endregion
	}

}
