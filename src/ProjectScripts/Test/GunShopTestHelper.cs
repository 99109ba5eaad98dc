/*
 * A component that only holds a WeaponDatabase reference, assigned in the Unity inspector.
 */
using UnityEngine;
using Brarorix.Concept.Global.Weapons;

public class GunShopTestHelper : MonoBehaviour
    {
        public WeaponDatabase TestWeaponDatabase;
    }
