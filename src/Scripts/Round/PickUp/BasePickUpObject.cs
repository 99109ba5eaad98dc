/*
 * Animates a dropped pickup in two straight segments: up from the drop position to a kick-up
 * point, then down to a touchdown point on a surface found by a downward raycast.
 * InitDropAnimation computes the points and the timing. UpdateDropAnim places the object for the
 * current time and returns false once the drop is over, after setting the Idle animator flag.
 */
using System;
using UnityEngine;

namespace Brarorix.Concept.Round.PickUp
{
    public class BasePickUpObject : MonoBehaviour
    {
        private const string PickUpIdleAnimationName = "Idle";
        private PickUpDropAnimationSettings dropAnimationSettings;

        private UnityEngine.Animator animator;

        private Vector3 kickUpPoint;
        private Vector3 touchdownPoint;
        private Vector3 oldPos;

        private float dropAnimStartTime;
        private float timeToKickUpPoint;
        private float timeTouchdownPoint;

        private float autoDestroyTime;
        private int pickUpIdleHash;

        public void InitDropAnimation(LayerMask dropSurfaceLayerMask, Vector3 startPos,
            PickUpDropAnimationSettings animationSettings)
        {
            oldPos = touchdownPoint = startPos;
            animator = GetComponent<Animator>();
            dropAnimationSettings = animationSettings;

            // Picks a random horizontal offset within DropRadius, shrinks it again by a random
            // factor, and casts down from there on the given layers.
            var insideUnitCircle = UnityEngine.Random.insideUnitCircle * dropAnimationSettings.DropRadius;
            var rayPos = startPos + new Vector3(insideUnitCircle.x, 0, insideUnitCircle.y) * UnityEngine.Random.Range(0,1f);
           
            if (Physics.Raycast(rayPos, Vector3.down,
                out var hitInfo,dropAnimationSettings.RayCastSize, 
                (int) dropSurfaceLayerMask))
            {
                touchdownPoint = hitInfo.point;
                // Only a hit starts the timer. Without one, touchdown stays at startPos and the
                // start time keeps its earlier value.
                StartDropAnim();
            }

            var flatStartPos = new Vector3(startPos.x, 0, startPos.z);
            var flatTouchdownPoint = new Vector3(touchdownPoint.x, 0, touchdownPoint.z);
            var vector = flatTouchdownPoint - flatStartPos;
          
            touchdownPoint += Vector3.up * dropAnimationSettings.YOffset;
            // The peak is DropHigh above the start, shifted toward the landing spot by
            // AnimateDropDownPartDistance of the horizontal offset.
            kickUpPoint = startPos + Vector3.up * dropAnimationSettings.DropHigh +
                          vector * dropAnimationSettings.AnimateDropDownPartDistance;
            transform.position = startPos;


            // With the defaults of 0.5 s and 0.4, the rise takes 0.2 s and the fall takes 0.3 s.
            timeToKickUpPoint = dropAnimationSettings.DropAnimteLength * dropAnimationSettings.AnimateDropDownPartTime;
            timeTouchdownPoint = dropAnimationSettings.DropAnimteLength - timeToKickUpPoint;


            pickUpIdleHash = Animator.StringToHash(PickUpIdleAnimationName);
            animator.SetBool(pickUpIdleHash, false);
        }

        /// <summary>
        /// Returns true while the drop runs. Once DropAnimteLength has passed, it snaps to the
        /// touchdown point, sets the Idle bool and returns false.
        /// </summary>
        public bool UpdateDropAnim()
        {
            var passed = Time.time - dropAnimStartTime;
            if (passed < timeToKickUpPoint)
            {
                transform.position = Vector3.Lerp(oldPos, kickUpPoint, passed / timeToKickUpPoint);
            }
            else
            {
                transform.position = Vector3.Lerp(kickUpPoint, touchdownPoint, (passed - timeToKickUpPoint) / timeTouchdownPoint);
            }

            if (Time.time - dropAnimStartTime > dropAnimationSettings.DropAnimteLength)
            {
                transform.position = touchdownPoint;
                animator.SetBool(pickUpIdleHash, true);
                return false;
            }

            return true;
        }

        private void StartDropAnim()
        {
            dropAnimStartTime = Time.time;
        }
    }
}
