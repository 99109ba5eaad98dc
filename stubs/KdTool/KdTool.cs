// Stand-in for the Android ad plugin com.kdivs.KdTool (not on these machines), reached through AndroidJavaClass.
// showKds(kind, position) shows an ad: "native" ones only show, nothing is told back. showKds(kind, position,
// "GameObject,Method,message") shows the ad ("video" is a rewarded video, "native_back_gems"/"native_back_money" a
// rewarded native ad), which here is always watched to the end, then tells the game through
// UnityPlayer.UnitySendMessage, delivered on a later frame. getBlack() is the plugin's ad switch: 0 is the review
// ("white") build, in which the game shows "not open yet" instead of its ads; here it answers 1, the released build
// with ads. exit() closes the game.
using com.unity3d.player;
using UnityEngine;

namespace com.kdivs
{
    internal static class KdTool
    {
        private const int AdsOn = 1;

        public static void showKds(string kind, int position)
        {
            Debug.Log("KdTool: showKds " + kind + " ad at position " + position + ", shown and closed");
        }

        public static void showKds(string kind, int position, string callback)
        {
            Debug.Log("KdTool: showKds " + kind + " ad at position " + position + ", watched to the end, answering " + callback);
            string[] parts = callback.Split(new[] { ',' }, 3);
            if (parts.Length < 2)
            {
                Debug.LogError("KdTool: the callback \"" + callback + "\" is not \"GameObject,Method,message\"");
                return;
            }
            UnityPlayer.UnitySendMessage(parts[0], parts[1], parts.Length > 2 ? parts[2] : "");
        }

        public static int getBlack()
        {
            return AdsOn;
        }

        public static void exit()
        {
            Debug.Log("KdTool: exit");
            Application.Quit();
        }
    }
}
