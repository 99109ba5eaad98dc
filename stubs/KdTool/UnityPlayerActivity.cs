// Stand-in for the game's Android activity, com.unity3d.player.UnityPlayerActivity as this build extends it (Android
// is not on these machines): the two static methods the game calls, which show an Android toast. A toast is a line
// of text that fades away; here it is a line of the log.
using UnityEngine;

namespace com.unity3d.player
{
    internal static class UnityPlayerActivity
    {
        public static void EvlalioToast(string text)
        {
            Debug.Log("Toast: " + text);
        }

        public static void ZjzToast(string text)
        {
            Debug.Log("Toast: " + text);
        }
    }
}
