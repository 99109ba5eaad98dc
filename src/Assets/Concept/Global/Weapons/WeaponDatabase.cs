/*
 * Asset holding the weapon list and looking up a weapon by ID.
 */
using System;
using static Brarorix.Concept.Global.KeysContainer;
using UnityEngine;

namespace Brarorix.Concept.Global.Weapons
{
    public class WeaponDatabase : ScriptableObject
    {
        public WeaponConfig[] Weapons;

        /// <summary>
        /// Returns the first entry with the ID as the shared asset instance, not a copy; an unknown
        /// ID throws an Exception that names it.
        /// </summary>
        public WeaponConfig GetWeaponByID(int id)
        {
            WeaponConfig requiredWeapon = null;
            for (int i = 0; i < Weapons.Length; i++)
            {
                WeaponConfig weapon = Weapons[i];
                if (weapon.ID == id)
                {
                    requiredWeapon = weapon;
                    break;
                }
            }
            if (requiredWeapon == null)
            {
                throw new Exception(string.Format("Not found weapon for ID:{0}.", id));
            }
            return requiredWeapon;
        }
    }
}
