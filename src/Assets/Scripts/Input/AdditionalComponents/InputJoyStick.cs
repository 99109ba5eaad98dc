/*
 * On-screen joystick that turns pointer presses and drags into two axis values in the range -1 to
 * 1 and raises them through the inherited RaiseInput. Each press or drag moves the thumb to the
 * pointer and limits it to a circle of MovementRange. That offset becomes currentInput and is
 * raised at once. Every Update then steps lastRisedInput toward currentInput and raises that
 * smoothed value as well. Release and end of drag put the thumb back and zero the target;
 * disabling also zeroes the smoothed value at once. PostResolved must run before any pointer
 * event, because the handlers use the cached RectTransform.
 */
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Brarorix.Concept.Round.Input.AdditionalComponents
{
    public class InputJoyStick : InputCaller, IPointerDownHandler, IPointerUpHandler, IDragHandler, IEndDragHandler, IPostResolved
    {
        /// <summary>
        /// Step that the smoothed value moves toward the target on each Update call; it is not
        /// scaled by frame time.
        /// </summary>
        public float Velocity = 0.2f; // default linear velocity
        public Image Base; // the base of joystick
        public Image Thumb; // the thumb of joystick
        public float MovementRange = 100f; // the maximum range limit for thumb
        public InputType Horizontal;
        public InputType Verticle;
        public bool InvertX;
        public bool InvertY;

        private RectTransform thumbRectTransform;
        private Vector3 thumbStartPosition;
        /// <summary>
        /// Latest normalized target from the pointer; zeroed on release.
        /// </summary>
        private Vector3 currentInput;
        /// <summary>
        /// Smoothed value that Update raises every frame.
        /// </summary>
        private Vector3 lastRisedInput;

        public void PostResolved()
        {
            this.thumbRectTransform = Thumb.GetComponent<RectTransform>();
            this.thumbStartPosition = thumbRectTransform.anchoredPosition3D;
            lastRisedInput = Vector3.zero;
            currentInput = Vector3.zero;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            this.RaiseInputs(CalcInput(CalcThumbPosition(eventData)));
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            this.ResetJoystickState();
        }

        public void OnDrag(PointerEventData eventData)
        {
            this.RaiseInputs(CalcInput(CalcThumbPosition(eventData)));
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            ResetJoystickState();
        }

        private void ResetJoystickState()
        {
            thumbRectTransform.anchoredPosition3D = thumbStartPosition;
            // lastRisedInput is left as is, so after release Update brings the raised value back
            // to zero in Velocity-sized steps.
            currentInput = Vector3.zero;
        }

        private Vector3 CalcInput(Vector3 thumbLocalPosition)
        {
            Vector3 input = Vector3.zero;
            // With MovementRange 100, a local offset of (60, -80) becomes (0.6, -0.8).
            input.x = Mathf.Clamp(thumbLocalPosition.x, -MovementRange, MovementRange);
            input.y = Mathf.Clamp(thumbLocalPosition.y, -MovementRange, MovementRange);
            input.x = input.x / MovementRange;
            input.y = input.y / MovementRange;
            currentInput = input;
            return input;
        }

        private Vector3 CalcThumbPosition(PointerEventData data)
        {
            // Places the thumb at the pointer's screen position, then clamps its local offset from
            // the parent origin to a circle of radius MovementRange.
            thumbRectTransform.position = data.position;
            thumbRectTransform.localPosition = Vector3.ClampMagnitude(thumbRectTransform.localPosition, MovementRange);
            return this.thumbRectTransform.localPosition;
        }

        /// <summary>
        /// A Vector3 argument converts implicitly to Vector2, dropping z.
        /// </summary>
        private void RaiseInputs(Vector2 input)
        {
            var xInvert = InvertX ? -1 : 1;
            var yInvert = InvertY ? -1 : 1;
            this.RaiseInput(this.Horizontal, input.x * xInvert, dependsOnGlobalSensitivity: false);
            this.RaiseInput(this.Verticle, input.y * yInvert, dependsOnGlobalSensitivity: false);
        }

        private void Update()
        {
            SmoothInput(currentInput, ref lastRisedInput);
            this.RaiseInputs(lastRisedInput);
        }

        private void SmoothInput(Vector3 target, ref Vector3 current)
        {
            var xVelocity = target.x > current.x ? Velocity : -Velocity;
            var yVelocity = target.y > current.y ? Velocity : -Velocity;
            // With Velocity 0.2, current 0 and target 0.5, successive calls give 0.2, 0.4, then
            // 0.5. The clamp bound at the target stops overshoot, and once current equals the
            // target it stays there.
            current.x = xVelocity > 0 ? Mathf.Clamp(current.x + xVelocity, -1f, target.x) : Mathf.Clamp(current.x + xVelocity, target.x, 1f);
            current.y = yVelocity > 0 ? Mathf.Clamp(current.y + yVelocity, -1f, target.y) : Mathf.Clamp(current.y + yVelocity, target.y, 1f);
        }

        public void OnDisable()
        {
            lastRisedInput = Vector3.zero;
            currentInput = Vector3.zero;
            ResetJoystickState();
            RaiseInputs(lastRisedInput);
        }
    }
}
