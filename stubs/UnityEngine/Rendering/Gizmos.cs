// Stand-in for UnityEngine.Gizmos (the Unity engine is not on these machines): the editor's debug drawing, which
// draws nothing here (there is no editor and no screen); the color is kept.
namespace UnityEngine
{
    public static class Gizmos
    {
        private static Color drawColor = Color.white;

        public static Color color
        {
            get { return drawColor; }
            set { drawColor = value; }
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }
}
