/*
 * Touch pad that follows one dragging pointer and raises its frame-to-frame movement as horizontal
 * and vertical input. Each frame the movement is divided by the larger screen side and negated.
 * The first drag event captures the pointer's event data, and Update reads its position until that
 * same pointer ends its drag or the component is disabled. Both of those raise zero on each axis.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Brarorix.Concept.Round.Input.AdditionalComponents
{
    public class InputTouchPad : InputCaller, IDragHandler, IEndDragHandler, IInitializePotentialDragHandler
    {
        public InputType HorizontalType;
        public InputType VecrticalType;

        private PointerEventData pointerData;
        private Vector3 lastPosition;
        private float maxScreenSide;

        public void OnDrag(PointerEventData eventData)
        {
            // While one pointer is captured, drags from other pointers and repeated drag events
            // are ignored.
            if (pointerData != null)
            {
                return;
            }

            pointerData = eventData;
            lastPosition = pointerData.position;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (eventData != pointerData)
            {
                return;
            }

            Reset();
        }

        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
            // Turns off the drag threshold so dragging begins on the first movement.
            eventData.useDragThreshold = false;
        }

        private void Reset()
        {
            pointerData = null;
            RaiseInput(HorizontalType, 0.0f);
            RaiseInput(VecrticalType, 0.0f);
        }

        private void Awake() => maxScreenSide = Mathf.Max(Screen.width, Screen.height);

        private void OnDisable()
        {
            Reset();
        }

        private void Update()
        {
            if (pointerData == null)
                return;

            Vector3 position = pointerData.position;
            // On a 1920 by 1080 screen a 96-pixel move gives 0.05, which is raised as -0.05.
            var diff = (position - lastPosition) / maxScreenSide;
            lastPosition = position;
            RaiseInput(HorizontalType, -diff.x);
            RaiseInput(VecrticalType, -diff.y);
        }
    }
}
