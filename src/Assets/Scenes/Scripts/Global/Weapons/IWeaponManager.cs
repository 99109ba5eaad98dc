using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.Weapons
{
    public interface IWeaponManager : IBean
    {
        /// <summary>
        /// progress is an out value, so every call assigns it, even when the weapon is already
        /// downloaded.
        /// </summary>
        bool IsWeaponDownloaded(int id, out float progress);

        /// <summary>
        /// Get WeaponConfig with upgrades
        /// </summary>
        /// <param name="upgrades">List of upgrades indexes</param>
        WeaponConfig GetWeapon(int id, int[] upgrades);

        /// <summary>
        /// Get WeaponConfig with maximal upgrades
        /// </summary>
        WeaponConfig GetWeaponWithMaxUpgrades(int id);

        /// <summary>
        /// Get all weapon withh thears depend upgrades
        /// </summary>
        WeaponConfig[] GetAllWeapons();

        /// <summary>
        /// Get the maximum value for all weapons
        /// </summary>
        WeaponStat[] GetStatLimits();
        /// <summary>
        /// Upgrade-side counterpart of GetStatLimits, returned as a plain int array.
        /// </summary>
        int[] GetUpgradeLimits();
    }
}
