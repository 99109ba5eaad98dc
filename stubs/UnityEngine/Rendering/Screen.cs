// Stand-in for UnityEngine.Screen (the Unity engine is not on these machines): the size of a headless player's
// screen, a fixed landscape phone screen of 1280 x 720 pixels.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }
    }
}
