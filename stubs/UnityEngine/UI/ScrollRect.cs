// Stand-in for UnityEngine.UI.ScrollRect (the Unity engine is not on these machines): the content it scrolls and the
// velocity the game gives it, kept; there is no layout nor drag here, so nothing moves the content but the game.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [SerializeField]
        private RectTransform m_Content;

        private Vector2 m_Velocity;

        public RectTransform content
        {
            get { return m_Content; }
        }

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }
    }
}
