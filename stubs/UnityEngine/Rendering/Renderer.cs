// Stand-in for UnityEngine.Renderer (the Unity engine is not on these machines): whether the object is drawn. There
// is no screen here, so it only holds that.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }
}
