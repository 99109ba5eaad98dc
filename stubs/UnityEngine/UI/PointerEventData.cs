// Stand-in for UnityEngine.EventSystems.PointerEventData and its bases (the Unity engine is not on these machines):
// the data of a pointer event, made by whoever stands in for the input (the host, a test) and passed to the handlers.
namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
    }

    public class BaseEventData : AbstractEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            position = Vector2.zero;
            useDragThreshold = true;
        }

        public Vector2 position { get; set; }

        public bool useDragThreshold { get; set; }
    }
}
