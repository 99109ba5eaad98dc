/*
 * Tracks total play time across sessions and fires a reliable analytics event for each play-time
 * milestone as it is passed. Init loads the saved total, creates a timer that periodically saves
 * it, and sets the milestone index to the first cutoff not yet reached. Until Init runs, the -1
 * total keeps FixedUpdate inactive. Each fixed step adds the step time, and crossing the current
 * cutoff saves the total and resends every milestone up to and including that cutoff.
 */
using Brarorix.Concept.Global.Preference;
using UnityEngine;

namespace Brarorix.Concept.Global.Analytics
{
    public class AnalyticsTimeTrackingHelper : MonoBehaviour
    {
        private const float OneMinute = 60;
        private const float OneHour = 3600;
        private const float FirstCheckDelay = 20;
        private const float SlowUpdateDeltaTime = 60;
        /// <summary>
        /// Index of the next cutoff to watch; it equals the array length once the last cutoff has
        /// been passed.
        /// </summary>
        private int timeEventIndex;
        private float totalPlayTime = -1f;

        private IPreferenceManager preferenceManager;
        private IAnalyticsManager analyticsManager;
        private SlowUpdateProc slowUpdateProc;

        /// <summary>
        /// Cutoffs in seconds, in ascending order; both Init and FixedUpdate depend on this order.
        /// </summary>
        private readonly TimeEvent[] timeCutoffs =
        {
            new TimeEvent(AnalyticsEventType.TimeInGame20s, 20f),
            new TimeEvent(AnalyticsEventType.TimeInGame1m, OneMinute),
            new TimeEvent(AnalyticsEventType.TimeInGame2m, 2 * OneMinute),
            new TimeEvent(AnalyticsEventType.TimeInGame3m, 3 * OneMinute),
            new TimeEvent(AnalyticsEventType.TimeInGame5m, 5 * OneMinute),
            new TimeEvent(AnalyticsEventType.TimeInGame7m, 7 * OneMinute),
            new TimeEvent(AnalyticsEventType.TimeInGame10m, 10 * OneMinute),
            new TimeEvent(AnalyticsEventType.TimeInGame15m, 15 * OneMinute),
            new TimeEvent(AnalyticsEventType.TimeInGame30m, 30 * OneMinute),
            new TimeEvent(AnalyticsEventType.TimeInGame1h, OneHour),
            new TimeEvent(AnalyticsEventType.TimeInGame2h, 2 * OneHour),
            new TimeEvent(AnalyticsEventType.TimeInGame8h, 8 * OneHour),
            new TimeEvent(AnalyticsEventType.TimeInGame24h, 24 * OneHour),
            new TimeEvent(AnalyticsEventType.TimeInGame48h, 48 * OneHour)
        };

        public void Init(IPreferenceManager preferenceManager, IAnalyticsManager analyticsManager)
        {
            this.preferenceManager = preferenceManager;
            this.analyticsManager = analyticsManager;

            totalPlayTime = preferenceManager.LoadValue<float>("TotalPlayTime", 0f);

            slowUpdateProc = new SlowUpdateProc(TrackPlayTime, SlowUpdateDeltaTime);
            // Stops at the first cutoff above the saved total: a saved 90 seconds gives index 2,
            // the two-minute mark. If every cutoff has already been passed, the index is left on
            // the last one, so the next fixed step fires it.
            for (int i = 0; i < timeCutoffs.Length; i++)
            {
                timeEventIndex = i;
                if (totalPlayTime < timeCutoffs[i].TimeCutoff)
                {
                    break;
                }
            }
        }

        private void FixedUpdate()
        {
            if (totalPlayTime < 0)
            {
                return;
            }

            // The comparison is strictly greater, so a total exactly on a cutoff fires one step
            // later.
            if (timeEventIndex < timeCutoffs.Length && totalPlayTime > timeCutoffs[timeEventIndex].TimeCutoff)
            {
                TrackPlayTime();
                timeEventIndex++;
                // Resends every milestone up to the one just passed, not only the new one: passing
                // two minutes sends 20s, 1m and 2m again.
                for (int i = 0; i < timeEventIndex; i++)
                {
                    analyticsManager.SendEventReliable(timeCutoffs[i].EventType);
                }
            }

            // Inside FixedUpdate, Time.deltaTime returns the fixed time step.
            totalPlayTime += Time.deltaTime;
            slowUpdateProc.ProceedOnFixedUpdate();
        }

        private void TrackPlayTime()
        {
            preferenceManager.SaveValue<float>("TotalPlayTime", totalPlayTime);
        }

        private struct TimeEvent
        {
            public AnalyticsEventType EventType;
            public float TimeCutoff;

            public TimeEvent(AnalyticsEventType eventType, float timeCutoff)
            {
                EventType = eventType;
                TimeCutoff = timeCutoff;
            }
        }
    }
}
