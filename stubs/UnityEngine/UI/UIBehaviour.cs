// Stand-in for UnityEngine.EventSystems.UIBehaviour (the Unity engine is not on these machines): the base of the UI
// components. Unity's messages reach the widgets through the core's reflection like any other Behaviour's.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}
