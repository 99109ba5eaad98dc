/*
 * Groups the fixed string keys used for stored values by area: goods, options, missions, daily
 * reward, energy, crates, sales, level and in-app purchases. KeysContainer creates one instance of
 * each group and exposes it through a static property. The goods and crate groups map a GoodsType
 * to its key through an indexer, and the others expose plain readonly string fields. Readers and
 * writers look values up by these exact strings, so editing a string points all of them at a
 * different entry.
 */
using System.Collections.Generic;
using Brarorix.Concept.Global.Goods;

namespace Brarorix.Concept.Global
{
	public class KeysContainer
	{
		/// <summary>
		/// Each group is created once when KeysContainer is first used, and every caller shares
		/// those instances.
		/// </summary>
		private static readonly GoodsKeysContainer GoodsKeysContainer = new GoodsKeysContainer();
		private static readonly OptionsKeysContainer OptionsKeysContainer = new OptionsKeysContainer();
		private static readonly MissionsKeysContainer MissionsKeysContainer = new MissionsKeysContainer();
		private static readonly DailyRewardKeysContainer DailyRewardKeysContainer = new DailyRewardKeysContainer();
		private static readonly EnergyKeysContainer EnergyKeysContainer = new EnergyKeysContainer();
		private static readonly CratesKeysContainer CratesKeysContainer = new CratesKeysContainer();
		private static readonly SalesKeysContainer SalesKeysContainer = new SalesKeysContainer();
		private static readonly LevelKeysContainer LevelKeysContainer = new LevelKeysContainer();
		private static readonly InAppKeysContainer InAppKeysContainer = new InAppKeysContainer();

		public static GoodsKeysContainer GoodsKeys
		{
			get { return GoodsKeysContainer; }
		}

		public static OptionsKeysContainer OptionsKeys
		{
			get { return OptionsKeysContainer; }
		}

		public static MissionsKeysContainer MissionsKeys
		{
			get { return MissionsKeysContainer; }
		}

		public static DailyRewardKeysContainer DailyRewardKeys
		{
			get { return DailyRewardKeysContainer; }
		}

		public static EnergyKeysContainer EnergyKeys
		{
			get { return EnergyKeysContainer; }
		}

		public static CratesKeysContainer CratesKeys
		{
			get { return CratesKeysContainer; }
		}

		public static SalesKeysContainer SalesKeys
		{
			get { return SalesKeysContainer; }
		}

		public static LevelKeysContainer LevelKeys
		{
			get { return LevelKeysContainer; }
		}

		public static InAppKeysContainer InAppKeys
		{
			get { return InAppKeysContainer; }
		}
	}

	/// <summary>
	/// Maps each listed goods type to its own key.
	/// </summary>
	public class GoodsKeysContainer
	{
		/// <summary>
		/// Each string is unique, so no two goods types share a stored entry; a new goods type
		/// needs a line here before it can be looked up.
		/// </summary>
		private readonly Dictionary<GoodsType, string> keys = new Dictionary<GoodsType, string>
		{
			{GoodsType.Money, "MoneyPlayerGoods"},
			{GoodsType.Crystalls, "CrystallsPlayerGoods"},
			{ GoodsType.HealthPacks, "HealthPacksPlayerGoods" },
			{ GoodsType.BronzeCrate, "BronzeCratesPlayerGoods" },
			{ GoodsType.SilverCrate, "SilverCratesPlayerGoods" },
			{ GoodsType.GoldCrate, "GoldCratesPlayerGoods" },
			{ GoodsType.Grenades, "GrenadesPlayerGoods" },
			{ GoodsType.EquipedWeapons, "EquipedWeaponsPlayerGoods" },
			{ GoodsType.BoughtWeapons, "BoughtWeaponPlayerGoods" },
			{ GoodsType.BoughtUpgrades, "BoughtUpgradesPlayerGoods" },
			{ GoodsType.AmmoBag, "AmmoBagPlayerGoods" },
			{ GoodsType.EquipedConsumables, "EquipedConsumablesPlayerGoods" },
			{ GoodsType.SmallBattery, "SmallBatteryPlayerGoods" },
			{ GoodsType.BigBattery, "BigBatteryPlayerGoods" },
			{ GoodsType.Adrenalin, "AdrenalinPlayerGoods" },
			{ GoodsType.QuadDamage, "QuadDamagePlayerGoods" },
		};

		/// <summary>
		/// The dictionary indexer throws KeyNotFoundException for an unmapped type, for example
		/// GoodsType.None, which is not in the map.
		/// </summary>
		public string this[GoodsType type]
		{
			get { return keys[type]; }
		}
	}

	/// <summary>
	/// Keys for the options values: volumes, sensitivity, language, player name, auto-attack, and
	/// the flags recording that the language or auto-attack setting was changed.
	/// </summary>
	public class OptionsKeysContainer
	{
		public readonly string SoundVolumeKey = "SoundVolume";
		public readonly string MusicVolumeKey = "MusicVolume";
		public readonly string SensitivityKey = "Sensitivity";
		public readonly string CurrentLanguage = "LocalizationCurrentLanguage";
		public readonly string PlayerName = "PlayerName";
		public readonly string LanguageCustomChanged = "CustomLanguageChanged";
		public readonly string IsAutoAttackKey = "IsAutoAttack";
		public readonly string IsAutoAttackChanged = "IsAutoAttackCustomChanged";
	}

	/// <summary>
	/// Keys for mission progress: passed rounds, support-round progress and the new-challenge date.
	/// </summary>
	public class MissionsKeysContainer
	{
		public readonly string PassedRoundsKey = "PassedRounds";
		public readonly string NewChallengeAvailableDateKey = "NewChallengeAvailableDate";
		public readonly string SupportRoundsPassedKey = "SupportRoundsPassed";
		public readonly string SupportRoundsCurrentIndexKey = "SupportRoundsCurrentIndex";
	}

	/// <summary>
	/// Keys for the daily reward's last time and its current week and day indexes.
	/// </summary>
	public class DailyRewardKeysContainer
	{
		public readonly string LastRewardDateTimeKey = "LastRewardDatetime";
		public readonly string CurrentWeekIndexKey = "CurrentWeekIndex";
		public readonly string CurrentDayIndexKey = "CurrentDayIndex";
	}

	/// <summary>
	/// Keys for the energy count, the increase flag and the last auto-refill time.
	/// </summary>
	public class EnergyKeysContainer
	{
		public readonly string EnergyCountKey = "EnergyCount";
		public readonly string EnergyIncreasedKey = "EnergyIncreased";
		public readonly string LastAutoRefillEnergyTime = "LastAutoRefillEnergyTime";
	}

	/// <summary>
	/// Keys for the last sales update, the weapon on sale and the sale value.
	/// </summary>
	public class SalesKeysContainer
	{
		public readonly string LastSalesUpdateDateKey = "LastSalesUpdate";
		public readonly string CurrentWeaponOnSale = "WeaponOnSale";
		public readonly string CurrentSaleValue = "SaleValue";
	}

	/// <summary>
	/// Only the three crate types are mapped, so any other GoodsType passed to the indexer throws.
	/// </summary>
	public class CratesKeysContainer
	{
		private readonly Dictionary<GoodsType, string> openCountKeys = new Dictionary<GoodsType, string>
		{
			{ GoodsType.BronzeCrate, "BronzeCrateOpenCount" },
			{ GoodsType.SilverCrate, "SilverCrateOpenCount" },
			{ GoodsType.GoldCrate, "GoldCrataOpenCount" },
		};

		public string this[GoodsType type]
		{
			get { return openCountKeys[type]; }
		}
	}

	/// <summary>
	/// Keys for total experience and achieved level.
	/// </summary>
	public class LevelKeysContainer
	{
		public readonly string TotalExperience = "TotalExp";
		public readonly string AchievedLevel = "AchievedLevel";
	}

	/// <summary>
	/// Keys for purchased in-app items and the expiry time of timed ones.
	/// </summary>
	public class InAppKeysContainer
	{
		public readonly string PurchasedIAPs = "PurchasedIAPs";
		public readonly string TimedIAPsExpireTime = "TimedIAPsExpireTime";
	}
}
