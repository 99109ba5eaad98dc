/*
 * Holds helpers that clean event fields by trimming, removing every character outside ASCII
 * letters, digits and underscore, and truncating to a maximum length, logging a message when text
 * is cut.
 */
using System.Text.RegularExpressions;
using UnityEngine;

using Debug = UnityEngine.Debug;

namespace Brarorix.Concept.Global.Analytics
{
    public class FirebaseAnalyticsAdapter : MonoBehaviour, IAnalyticsAdapter {
        /// <summary>
        /// Length limits meant for MaxLength, covering the event name, the value name and the
        /// value.
        /// </summary>
        private const int EventNameMaxLength = 2;
        private const int ValueNameMaxLength = 10;
        private const int ValueMaxLength = 10;

        private readonly Regex nonAlphanumeric = new Regex("[^a-zA-Z0-9_]");

        public void Init()
        {
        }

        public void SendEvent(string eventName, string valueName, int value) {
        }

        public void SendEvent(string eventName, string valueName, string value) {
        }

        public void SendEvent(string eventName) {
        }

        private void InitializeFirebase() {
        }

        private string EscapeNonAlphanumeric(string str) {
            // Disallowed characters are deleted rather than replaced: "Played 10s!" becomes
            // "Played10s".
            return nonAlphanumeric.Replace(str, string.Empty);
        }

        private string MaxLength(string str, int maxLen) {
            if (str != null && str.Length > maxLen) {
                Debug.LogFormat("Analytic value [{0}] length is {1}, but max is {2}", str, str.Length, maxLen);
            }
            // Null gives an empty string; otherwise only the first maxLen characters are kept.
            return str == null ? string.Empty : str.Substring(0, System.Math.Min(maxLen, str.Length));
        }

        private string FixValue(string str, int maxLen) {
            // Trims, strips and then truncates, so the limit applies to the cleaned text.
            return str == null ? string.Empty : MaxLength(EscapeNonAlphanumeric(str.Trim()), maxLen);
        }

        private string FixValue(int str, int maxLen) {
            // The minus sign of a negative number is stripped: -42 becomes "42".
            return FixValue(str.ToString(), maxLen);
        }
    }
}
