using UnityEngine;

/// <summary>
/// Holds the names returned by each camera behaviour's GetName, kept as static strings in one place
/// so callers and behaviours use the same text.
/// </summary>
public class CameraBehaviourNames : MonoBehaviour
{
    public static string HardFollowName = "HardFollowBehaviour";
    public static string BasicCameraName = "BasicCameraBehaviour";
    public static string OrbitCameraName = "OrbitCameraBehaviour";
    public static string ControllableOrbitCameraName = "ControllableOrbitCameraBehaviour";
    public static string ThirdPersonCameraName = "ThirdPersonCameraBehaciour";
    public static string HardControllThirdPersonCameraBehaviourName = "HardControllThirdPersonCameraBehaviour";
}
