/*
 * Routes weapon stats to the stat rows whose Type matches, both for slider maximums and for
 * current-versus-upgraded values, using one shared divider and display mode.
 */
using Brarorix.Concept.Global.Weapons;
using UnityEngine;

namespace Brarorix.Concept.Menu.Upgrade
{
    public class WeaponStatsBlockUIHelper : MonoBehaviour
    {
        public WeaponStatUIHelper[] WeaponStatUiHelpers;
        public string Divider;
        public bool NextInsteadOfDif;


        public void UpdateStatsLimits(WeaponStat[] limits)
        {
            for (int i = 0; i < limits.Length; i++)
            {
                for (int j = 0; j < WeaponStatUiHelpers.Length; j++)
                {
                    if (WeaponStatUiHelpers[j].Type == limits[i].StatType)
                    {
                        WeaponStatUiHelpers[j].SetMaxValue(limits[i].Value);
                    }
                }
            }
        }

        /// <summary>
        /// Stats are paired by index, so upgradedConfig must list the same stats in the same order
        /// and be at least as long as currentConfig. Every row with a matching Type is updated.
        /// </summary>
        public void UpdateStats(WeaponConfig currentConfig, WeaponConfig upgradedConfig)
        {
            for (int i = 0; i < currentConfig.Stats.Length; i++)
            {
                for (int j = 0; j < WeaponStatUiHelpers.Length; j++)
                {
                    if (currentConfig.Stats[i].StatType == WeaponStatUiHelpers[j].Type)
                    {
                        WeaponStatUiHelpers[j].UpdateStat(currentConfig.Stats[i].Value, upgradedConfig.Stats[i].Value, Divider, NextInsteadOfDif);
                    }
                }
            }
        }
    }
}
