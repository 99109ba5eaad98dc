// Stand-in for UnityEngine.UI.Selectable (the Unity engine is not on these machines): the base of the widgets that
// take input, and whether they take it (interactable). No selection or navigation: there is no pointer nor keyboard.
// Unity's widgets all live on a RectTransform; here the requirement gives one to a widget added to a plain object.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>Stand-in only: whether a click reaches the widget, as Unity's IsActive() and IsInteractable().</summary>
        internal bool TakesInput
        {
            get { return isActiveAndEnabled && m_Interactable; }
        }
    }
}
