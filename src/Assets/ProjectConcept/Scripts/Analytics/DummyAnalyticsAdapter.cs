/*
 * Writes each event to the Unity log and to a shared static list, so tests can assert on what was
 * sent. Init and Reset both replace the list with an empty one; until one of them runs, the list
 * is null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Concept.Global.Analytics
{
    public class DummyAnalyticsAdapter : MonoBehaviour, IAnalyticsAdapter
    {
        /// <summary>
        /// Static, so every instance appends to the same list.
        /// </summary>
        public static List<string> LogList;

        public static void Reset()
        {
            LogList = new List<string>();
        }

        public void Init()
        {
            LogList = new List<string>();
        }

        public void SendEvent(string eventName, string valueName, string value)
        {
            Debug.LogFormat("DummyAnalyticsAdapter: {0}, {1}, {2}", eventName, valueName, value);
            // The logged text and the list entry share one format, for example
            // "DummyAnalyticsAdapter: gm, Played, 10sec".
            LogList.Add(string.Format("DummyAnalyticsAdapter: {0}, {1}, {2}", eventName, valueName, value));
        }

        public void SendEvent(string eventName, string valueName, int value)
        {
            Debug.LogFormat("DummyAnalyticsAdapter: {0}, {1}, {2}", eventName, valueName, value);
            LogList.Add(string.Format("DummyAnalyticsAdapter: {0}, {1}, {2}", eventName, valueName, value));
        }

        public void SendEvent(string eventName)
        {
            Debug.LogFormat("DummyAnalyticsAdapter: {0}", eventName);
            LogList.Add(string.Format("DummyAnalyticsAdapter: {0}", eventName));
        }
    }
}
