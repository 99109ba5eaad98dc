// Stand-in for UnityEngine.UI.Image (the Unity engine is not on these machines): the sprite it shows, kept for the
// game and the host to read.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField]
        private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }
    }
}
