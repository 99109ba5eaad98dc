/*
 * Receives drag, end-drag and potential-drag events and passes each one to the component set in
 * eventReciever, if that component implements the matching handler interface. The casts are done
 * once in Awake, so the receiver must be assigned before then; later changes to the field have no
 * effect. When the receiver is null or lacks an interface, the matching events are dropped.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Brarorix.Concept.Round.Input.AdditionalComponents
{
    public class PointerEventRerouter : MonoBehaviour, IDragHandler, IEndDragHandler, IInitializePotentialDragHandler
    {
        [SerializeField]
        private Component eventReciever = null;

        private IDragHandler dragHandler;
        private IEndDragHandler endDragHandler;
        private IInitializePotentialDragHandler initializePotentialDragHandler;

        private void Awake()
        {
            if (eventReciever == null)
            {
                return;
            }

            // A failed as-cast yields null, which each handler below checks before forwarding.
            this.dragHandler = this.eventReciever as IDragHandler;
            this.endDragHandler = this.eventReciever as IEndDragHandler;
            this.initializePotentialDragHandler = this.eventReciever as IInitializePotentialDragHandler;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (this.dragHandler != null)
            {
                this.dragHandler.OnDrag(eventData);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (this.endDragHandler != null)
            {
                this.endDragHandler.OnEndDrag(eventData);
            }
        }

        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (this.initializePotentialDragHandler != null)
            {
                this.initializePotentialDragHandler.OnInitializePotentialDrag(eventData);
            }
        }
    }
}
