/*
 * Scene singleton that hands out weapon configurations built from the database asset. Each request
 * copies the database entry and loads its models from a content bundle when it needs downloading.
 * It then adds the requested upgrade levels to the copy's stats and sets the cartridge size from
 * the result, so the database entries keep their base values.
 */
using Brarorix.Concept.Global.NetworkResources;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.Weapons
{
    [Singleton]
    public class WeaponManager :  MonoBehaviour, IWeaponManager
    {
        public WeaponDatabase WeaponDatabase;
        [SerializeField]
        private WeaponStat[] statsLimits;
        [SerializeField]
        private int[] upgradeLimits = { 5, 5, 5, 5, 5, 5 };

        [Inject]
        private INetworkResourcesManager networkResourcesManager;

        private const string GameModelName = "GameModel";
        private const string PreviewModelName = "PreviewModel";

        /// <summary>
        /// A weapon that needs no download reports true with progress left at 0; the bundle is
        /// queried only otherwise.
        /// </summary>
        public bool IsWeaponDownloaded(int id, out float progress)
        {
            progress = 0;
            WeaponConfig currentWeapon = WeaponDatabase.GetWeaponByID(id);
            if (!currentWeapon.NeedToDownload)
            {
                return true;
            }

            bool status = networkResourcesManager.GetContentBundleDownloadedStatus(currentWeapon.BundleName, out progress, true);
            return status;
        }

        public WeaponConfig GetWeapon(int id, int[] upgrades)
        {
            WeaponConfig originalWeaponConfig = WeaponDatabase.GetWeaponByID(id);
            WeaponConfig copiedWeaponConfig = InitCopyWeaponConfig(originalWeaponConfig, upgrades);
            return copiedWeaponConfig;
        }

        public WeaponConfig GetWeaponWithMaxUpgrades(int id)
        {
            WeaponConfig originalWeaponConfig = WeaponDatabase.GetWeaponByID(id);
            WeaponConfig copiedWeaponConfig = InitCopyWeaponConfig(originalWeaponConfig, originalWeaponConfig.GetMaxUpgradesArray());
            return copiedWeaponConfig;
        }

        /// <summary>
        /// Array.Clone copies only the array, so the returned configs are the database's own
        /// objects, with base stats and no bundle models loaded.
        /// </summary>
        public WeaponConfig[] GetAllWeapons()
        {
            return (WeaponConfig[])WeaponDatabase.Weapons.Clone();
        }

        /// <summary>
        /// Returns the serialized array itself, so changes made by a caller affect later calls.
        /// </summary>
        public WeaponStat[] GetStatLimits()
        {
            return statsLimits;
        }

        public int[] GetUpgradeLimits()
        {
            return upgradeLimits;
        }

        private WeaponConfig InitCopyWeaponConfig(WeaponConfig originalWeaponConfig, int[] upgrades)
        {
            // The copy is needed because the upgrade step adds to stat values in place.
            WeaponConfig copiedWeaponConfig = new WeaponConfig(originalWeaponConfig);
            if (copiedWeaponConfig.NeedToDownload)
            {
                // Both models are replaced from the bundle by their fixed asset names, even if one
                // of them was already set.
                copiedWeaponConfig.GameModel = networkResourcesManager.GetObjectFromBundle<GameObject>(copiedWeaponConfig.BundleName, GameModelName);
                copiedWeaponConfig.PreviewModel = networkResourcesManager.GetObjectFromBundle<GameObject>(copiedWeaponConfig.BundleName, PreviewModelName);
            }

            WeaponUtils.UpgradeWeaponStats(copiedWeaponConfig, upgrades);
            // Uses the upgraded CartrigeClipSize stat, truncated by the int cast (12.7 becomes
            // 12); a weapon without that stat makes the indexer throw.
            copiedWeaponConfig.CartrigeAmmo = (int)copiedWeaponConfig[WeaponStatType.CartrigeClipSize];
            return copiedWeaponConfig;
        }
    }
}
