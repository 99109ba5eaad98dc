/*
 * Base behaviour for a screen mark. Show stores an optional click callback and lets the image
 * catch pointer raycasts only when one is given, so OnPointerClick fires only then. Hide starts
 * the hide animation and returns its length, and DeInit rebinds the animator so it starts again
 * from its default state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Brarorix.Concept.Common.Pool;
using System;

namespace Brarorix.Concept.Round.UIMark
{
    public abstract class UIMarkBase : MonoBehaviour, IPointerClickHandler, IInitable
    {
        private const string hideTriggerString = "Hide";

        [SerializeField]
        private Animator animator;

        [SerializeField]
        private Image image;

        private Action onClickAction;

        public virtual void Show(Action onClick = null)
        {
            image.raycastTarget = !(onClick == null);
            onClickAction = onClick;
        }

        public virtual float Hide()
        {
            animator.SetTrigger(hideTriggerString);
            // Evaluating the animator at zero time applies the trigger at once, so the transition
            // and its target state can be read in this call.
            animator.Update(0f);
            return animator.IsInTransition(0) ? animator.GetNextAnimatorStateInfo(0).length : animator.GetCurrentAnimatorStateInfo(0).length;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (onClickAction != null)
            {
                onClickAction();
            }
        }

        public void Init()
        {
        }

        public void DeInit()
        {
            animator.Rebind();
        }
    }
}
