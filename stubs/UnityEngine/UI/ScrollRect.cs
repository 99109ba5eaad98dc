// Stand-in for UnityEngine.UI.ScrollRect (the Unity engine is not on these machines): the content it scrolls and the
// velocity the game gives it, kept. A drag moves the content with the finger; let go, the content springs back into
// its view, as Unity's elastic movement does (there is no layout here: the content is as large as its view, so it
// rests at the view's anchor).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IDragHandler, IEndDragHandler
    {
        private const float Elasticity = 0.1f;

        [SerializeField]
        private RectTransform m_Content;

        private Vector2 m_Velocity;
        private bool m_Dragging;
        private Vector2 m_PointerStartPosition;
        private Vector2 m_ContentStartPosition;

        public RectTransform content
        {
            get { return m_Content; }
        }

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            m_PointerStartPosition = eventData.position;
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (m_Dragging)
                m_Content.anchoredPosition = m_ContentStartPosition + eventData.position - m_PointerStartPosition;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }

        private void LateUpdate()
        {
            if (m_Dragging || m_Content == null)
                return;
            Vector2 position = m_Content.anchoredPosition;
            position.x = Mathf.SmoothDamp(position.x, 0f, ref m_Velocity.x, Elasticity, Mathf.Infinity, Time.unscaledDeltaTime);
            position.y = Mathf.SmoothDamp(position.y, 0f, ref m_Velocity.y, Elasticity, Mathf.Infinity, Time.unscaledDeltaTime);
            m_Content.anchoredPosition = position;
        }
    }
}
