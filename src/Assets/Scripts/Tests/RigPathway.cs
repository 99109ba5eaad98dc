/*
 * Holds hierarchy paths from the rig root to the right and left upper-arm bones.
 */
namespace Brarorix.Concept.Round.Player
{
    public static class RigPathway
    {
        public static string UpperArmRight = "metarig/hips/spine/chest/shoulder.R/upper_arm.R";
        public static string UpperArmLeft = "metarig/hips/spine/chest/shoulder.L/upper_arm.L";
    }
}
