// Stand-in for UnityEngine.Input (the Unity engine is not on these machines): a headless player has no keyboard,
// so no key is ever held or pressed.
namespace UnityEngine
{
    public static class Input
    {
        public static bool GetKey(KeyCode key)
        {
            return false;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }
    }
}
