/*
 * Serializable weapon data: base stats, per-upgrade level tables, prices, visuals and sounds, with
 * lookups by stat type and upgrade type. The copy constructor deep-copies the stat and upgrade
 * tables, so a copy can be upgraded without touching its source, while Unity asset references such
 * as sprites, models and the animator controller stay shared. GetMaxUpgradesArray yields one level
 * count per entry of Upgrades, in the same order the upgrade routine indexes them.
 */
using static Brarorix.Concept.Global.KeysContainer;
using Brarorix.Concept.Round.Player;
using UnityEngine;

namespace Brarorix.Concept.Global.Weapons
{
    [System.Serializable]
    public class WeaponConfig
    {
        public WeaponConfig() { }

        /// <summary>
        /// Requires original.Stats, original.Upgrades and every nested StatsByLevel and
        /// UpgradeValues array to be non-null, since each length is read directly.
        /// </summary>
        public WeaponConfig(WeaponConfig original)
        {
            ID = original.ID;
            NameKey = original.NameKey;
            GoldPrice = original.GoldPrice;
            GemPrice = original.GemPrice;
            Sprite = original.Sprite;
            MonochromeSprite = original.MonochromeSprite;
            GameModel = original.GameModel;
            PreviewModel = original.PreviewModel;
            BundleName = original.BundleName;

            Type = original.Type;

            CarriedAmmo = original.CarriedAmmo;
            CartrigeAmmo = original.CartrigeAmmo;
            RangeModifier = original.RangeModifier;

            StartScatter = original.StartScatter;
            BulletsCount = original.BulletsCount;
            ScatterRecoveryTime = original.ScatterRecoveryTime;

            AnimatorOverrideControllerForPlayer = original.AnimatorOverrideControllerForPlayer;
            // IK settings are rebuilt through their own copy constructor rather than shared with
            // the source.
            WeaponIKSettings = new WeaponIKSettings(original.WeaponIKSettings);

            TracerType = original.TracerType;
            MuzzleFireType = original.MuzzleFireType;
            ShootSound = original.ShootSound;
            RechargeSound = original.RechargeSound;

            // New WeaponStat instances, so adding to a copied Value never changes the source
            // entry.
            Stats = new WeaponStat[original.Stats.Length];
            for (int i = 0; i < original.Stats.Length; i++)
            {
                WeaponStat stat = original.Stats[i];
                Stats[i] = new WeaponStat(stat);
            }

            Upgrades = new WeaponUpgrade[original.Upgrades.Length];
            for (int i = 0; i < original.Upgrades.Length; i++)
            {
                WeaponUpgrade upgrade = original.Upgrades[i];
                Upgrades[i] = new WeaponUpgrade(upgrade);
            }
        }

        public int ID;
        public string NameKey;

        public float GoldPrice;
        public float GemPrice;

        public Sprite Sprite;
        public Sprite MonochromeSprite;

        public GameObject GameModel;
        public GameObject PreviewModel;
        public string BundleName;

        /// <summary>
        /// True when either model is absent and the bundle name is not empty; the manager then
        /// loads both models from that bundle.
        /// </summary>
        public bool NeedToDownload
        {
            get { return (GameModel == null || PreviewModel == null) && BundleName != string.Empty; }
        }

        public WeaponStat[] Stats;
        public WeaponUpgrade[] Upgrades;

        public AnimatorOverrideController AnimatorOverrideControllerForPlayer;
        public WeaponIKSettings WeaponIKSettings;

        public WeaponType Type;

        [SelectiveString("SoundTypes")]
        public string ShootSound;
        [SelectiveString("SoundTypes")]
        public string RechargeSound;

        [SelectiveString("VisualEffect")]
        public string TracerType;
        [SelectiveString("VisualEffect")]
        public string MuzzleFireType;

        public int CarriedAmmo;
        public int CartrigeAmmo;
        public float RangeModifier;

        public int BulletsCount = 1;
        public float StartScatter;
        public float ScatterRecoveryTime;

        /// <summary>
        /// Reads and writes the Value of the first stat with that type; a type absent from Stats
        /// makes the lookup return null and the access throw.
        /// </summary>
        public float this[WeaponStatType statType]
        {
            get { return GetStatByType(statType).Value; }
            set { GetStatByType(statType).Value = value; }
        }

        /// <summary>
        /// Linear search returning the first match, or null when Stats is null, empty or lacks the
        /// type.
        /// </summary>
        public WeaponStat GetStatByType(WeaponStatType statType)
        {
            if (Stats == null || Stats.Length == 0)
            {
                return null;
            }

            for (int i = 0; i < Stats.Length; i++)
            {
                WeaponStat stat = Stats[i];
                if (stat.StatType == statType)
                {
                    return stat;
                }
            }

            return null;
        }

        /// <summary>
        /// Same first-match search over Upgrades, returning null when nothing matches.
        /// </summary>
        public WeaponUpgrade GetUprgradeByType(WeaponUpgradeType upgradeType)
        {
            if (Upgrades == null || Upgrades.Length == 0)
            {
                return null;
            }

            for (int i = 0; i < Upgrades.Length; i++)
            {
                WeaponUpgrade stat = Upgrades[i];
                if (stat.UpgradeType == upgradeType)
                {
                    return stat;
                }
            }

            return null;
        }

        /// <summary>
        /// Each entry is the number of levels the upgrade at the same index defines; for example,
        /// three upgrades with 10, 10 and 10 levels give {10, 10, 10}, which applies every level
        /// when passed to the upgrade routine.
        /// </summary>
        public int[] GetMaxUpgradesArray()
        {
            int[] result = new int[Upgrades.Length];
            for (int i = 0; i < Upgrades.Length; i++)
            {
                var upgrade = Upgrades[i];
                result[i] = upgrade.StatsByLevel.Length;
            }

            return result;
        }
    }

    /// <summary>
    /// One upgrade track; StatsByLevel[n] holds the increments applied once the requested level
    /// count exceeds n.
    /// </summary>
    [System.Serializable]
    public class WeaponUpgrade
    {
        public WeaponUpgrade() { }
        public WeaponUpgrade(WeaponUpgrade original)
        {
            UpgradeType = original.UpgradeType;
            StatsByLevel = new WeaponUpgradeStats[original.StatsByLevel.Length];
            for (int i = 0; i < original.StatsByLevel.Length; i++)
            {
                WeaponUpgradeStats upgradeStat = original.StatsByLevel[i];
                StatsByLevel[i] = new WeaponUpgradeStats(upgradeStat);
            }
        }

        public WeaponUpgradeType UpgradeType;

        public WeaponUpgradeStats[] StatsByLevel;
    }


    /// <summary>
    /// Cost, install time and stat increments of one upgrade level; TimeToInstal defaults to 60
    /// when not set.
    /// </summary>
    [System.Serializable]
    public class WeaponUpgradeStats
    {
        public WeaponUpgradeStats() { }
        public WeaponUpgradeStats(WeaponUpgradeStats original)
        {
            GoldPrice = original.GoldPrice;
            GemPrice = original.GemPrice;
            TimeToInstal = original.TimeToInstal;
            UpgradeValues = new WeaponStat[original.UpgradeValues.Length];
            for (int i = 0; i < original.UpgradeValues.Length; i++)
            {
                WeaponStat weaponStat = original.UpgradeValues[i];
                UpgradeValues[i] = new WeaponStat(weaponStat);
            }
        }

        public int GoldPrice;
        public int GemPrice;
        public int TimeToInstal = 60;
        public WeaponStat[] UpgradeValues;
    }

    /// <summary>
    /// Pairs a stat type with a value, used both as a base stat and as an additive increment.
    /// </summary>
    [System.Serializable]
    public class WeaponStat
    {
        public WeaponStat() { }
        public WeaponStat(WeaponStat original)
        {
            StatType = original.StatType;
            Value = original.Value;
        }

        public WeaponStatType StatType;
        public float Value;
    }
}
