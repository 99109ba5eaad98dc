// Stand-in for UnityEngine.UI.BaseMeshEffect, Shadow and Outline (the Unity engine is not on these machines): the
// effect's color, kept for the game to set; there is no mesh to change.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : UIBehaviour
    {
    }

    /// <summary>
    /// This lacks Unity's effectDistance and useGraphicAlpha.
    /// </summary>
    public class Shadow : BaseMeshEffect
    {
        [SerializeField]
        private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        public Color effectColor
        {
            get { return m_EffectColor; }
            set { m_EffectColor = value; }
        }
    }

    public class Outline : Shadow
    {
    }
}
