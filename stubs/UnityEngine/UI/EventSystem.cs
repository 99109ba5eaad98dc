// Stand-in for UnityEngine.EventSystems.EventSystem (the Unity engine is not on these machines): there is no pointer
// input to dispatch here; the type is what an event's data is made for (new PointerEventData(eventSystem)).
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// There is no EventSystem.current here, unlike Unity.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
    }
}
