// Stand-in for UnityEngine.Canvas and UnityEngine.CanvasGroup (the Unity engine is not on these machines): the root
// of a UI, found by its elements (GetComponentInParent<Canvas>), and a group's alpha, kept; nothing is drawn.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
    }

    /// <summary>
    /// This lacks Unity's interactable and blocksRaycasts.
    /// </summary>
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_Alpha = 1f;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = value; }
        }
    }
}
