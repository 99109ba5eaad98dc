// Stand-in for UnityEngine.UI.Text (the Unity engine is not on these machines): the string it shows (null is kept as
// the empty string, as Unity keeps it) and its font, kept for the game and the host to read.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField]
        private string m_Text = string.Empty;

        [SerializeField]
        private Font m_Font;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }
    }
}
