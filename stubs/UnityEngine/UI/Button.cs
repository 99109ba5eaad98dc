// Stand-in for UnityEngine.UI.Button (the Unity engine is not on these machines): onClick, whose listeners run when
// the host or a test invokes it, or sends the button a pointer click (which, as in Unity, does nothing while the
// button is inactive, disabled or not interactable).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (TakesInput)
                m_OnClick.Invoke();
        }
    }
}
