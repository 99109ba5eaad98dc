// Stand-in for UnityEngine.RenderSettings (the Unity engine is not on these machines): the fog settings, held per
// scene and read from the active scene, as Unity keeps a scene's render settings with it; a scene starts with
// Unity's defaults. Nothing is drawn with them.
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// There is no fogDensity here, unlike Unity's RenderSettings.
    /// </summary>
    public static class RenderSettings
    {
        private static readonly ConditionalWeakTable<SceneData, Fog> Scenes = new ConditionalWeakTable<SceneData, Fog>();
        private static readonly Fog NoScene = new Fog();

        public static bool fog
        {
            get { return Current.Enabled; }
            set { Current.Enabled = value; }
        }

        public static FogMode fogMode
        {
            get { return Current.Mode; }
            set { Current.Mode = value; }
        }

        public static Color fogColor
        {
            get { return Current.Color; }
            set { Current.Color = value; }
        }

        public static float fogStartDistance
        {
            get { return Current.Start; }
            set { Current.Start = value; }
        }

        public static float fogEndDistance
        {
            get { return Current.End; }
            set { Current.End = value; }
        }

        private static Fog Current
        {
            get
            {
                SceneData scene = SceneManager.GetActiveScene().Data;
                return scene == null ? NoScene : Scenes.GetValue(scene, key => new Fog());
            }
        }

        private class Fog
        {
            public bool Enabled;
            public FogMode Mode = FogMode.ExponentialSquared;
            public Color Color = new Color(0.5f, 0.5f, 0.5f, 1f);
            public float Start;
            public float End = 300f;
        }
    }
}
