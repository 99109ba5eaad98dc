// Stand-in for UnityEngine.UI.Graphic and UnityEngine.UI.MaskableGraphic (the Unity engine is not on these machines):
// what a UI element draws, kept and never drawn: its color and whether it takes the pointer's raycasts. A Graphic
// brings a RectTransform to its GameObject, as Unity's does.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;

        [SerializeField]
        private bool m_RaycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    /// <summary>
    /// This lacks Unity's maskable property.
    /// </summary>
    public abstract class MaskableGraphic : Graphic
    {
    }
}
