// Stand-in for the pointer handler interfaces of UnityEngine.EventSystems (the Unity engine is not on these
// machines): a component that implements one gets that event when the host or a test sends it, as Unity's
// EventSystem would send it from the pointer.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Unity also has IBeginDragHandler, IPointerEnterHandler and others, which are absent here.
    /// </summary>
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IInitializePotentialDragHandler : IEventSystemHandler
    {
        void OnInitializePotentialDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
