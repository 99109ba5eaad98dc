/*
 * Scene holder for the shoot tests: muzzle, crosshair, weapon configs and camera rotations picked
 * by index, the targets, and the wall and near target toggled during tests.
 */
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Round.Swarm;

using UnityEngine;

namespace Brarorix.Concept.Round.Shoot.Test
{
    public class ShootManagerTestStuff : MonoBehaviour
    {
        public GameObject MuzzlePoint;
        public RectTransform Crosshair;
        public WeaponConfig[] WeaponConfigs;
        public Hittable SmallHittable;
        public Hittable BigHittable;
        public GameObject TestWall;
        public Vector3[] CameraRotations;
        public GameObject NearTarget;
    }
}
