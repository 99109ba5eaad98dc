/*
 * Empty component type that adds no behaviour of its own.
 */
using UnityEngine;

namespace Brarorix.Concept.Global.Weapons
{
    public class WeaponMuzzle : MonoBehaviour
    {

    }
}
