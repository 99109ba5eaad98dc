/*
 * Converts between view directions and yaw/elevation angles in radians, and rotates directions by
 * Euler angles in degrees.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.Camera
{
    public class CameraUtils
    {
        public static Vector3 RotatedDir(Vector3 dir, float angleAlpha, float angleBeta, float angleTetta = 0)
        {
            var vector = Quaternion.Euler(angleAlpha, angleBeta, angleTetta) * dir;

            return vector;
        }

        public static void ToSpherical(Vector3 dir, out float rotX, out float rotZ)
        {
            var geomCatetus = Mathf.Sqrt(Mathf.Pow(dir.x, 2) + Mathf.Pow(dir.z, 2));
            // rotX is the yaw from +z toward +x and rotZ the elevation above the horizontal plane:
            // (1,0,0) gives rotX = π/2, rotZ = 0.
            rotX = Mathf.Atan2(dir.x, dir.z);
            rotZ = Mathf.Atan2(dir.y, geomCatetus);
        }

        /// <summary>
        /// Inverse of ToSpherical that always yields a unit vector, so a round trip normalizes the
        /// input.
        /// </summary>
        public static void ToCartesian(float rotX, float rotZ, out Vector3 dir)
        {
            var sinZ = Mathf.Sin(rotZ);
            var cosZ = Mathf.Cos(rotZ);

            var sinTetta = Mathf.Sin(rotX);
            var cosTetta = Mathf.Cos(rotX);

            dir.x = sinTetta * cosZ;
            dir.y = sinZ;
            dir.z = cosTetta * cosZ;
        }
    }
}
