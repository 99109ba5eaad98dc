/*
 * Routes analytics events, configured in the Inspector by type, to every IAnalyticsAdapter
 * component on the same GameObject, and adds a reliable mode that repeats an event several times.
 * PostResolved must run first: it builds the type lookup, initialises the adapters, creates both
 * timers and starts the optional play-time helper. A reliable send goes out at once and is
 * registered with a count of resends still owed. On each resend tick every registered event is
 * queued and its count decremented until it drops out, and the send tick drains that queue a few
 * events at a time. Both timers are advanced from FixedUpdate.
 */
using System;
using System.Collections.Generic;
using Brarorix.Injectro.Core;
using Brarorix.Concept.Global.Preference;
using UnityEngine;

namespace Brarorix.Concept.Global.Analytics
{
    [Singleton]
    public class AnalyticsManager : MonoBehaviour, IAnalyticsManager, IPostResolved
    {
        /// <summary>
        /// Period handed to the timer that drains the resend queue.
        /// </summary>
        private const float AnalyticsSendDeltaTime = 1;
        /// <summary>
        /// Cap on queued resends sent per drain tick: with 12 queued, successive ticks send 5, 5,
        /// then 2.
        /// </summary>
        private const int EventsPerSendCount = 5;
        /// <summary>
        /// Period of the resend tick, set in the Inspector.
        /// </summary>
        public float RelibleAnalyticsSendDeltaTime;
        /// <summary>
        /// Resends owed per reliable event on top of the immediate send; a repeat call for the same
        /// type and value restores the count to this number.
        /// </summary>
        public int AnalyticsReliableSendCount;
        /// <summary>
        /// Each entry's Type must be unique, because PostResolved adds them to a Dictionary, which
        /// throws on a duplicate key.
        /// </summary>
        public AnalyticsEvent[] Events;

        [SerializeField]
        [Space(20)]
        private AnalyticsTimeTrackingHelper timeTrackingHelper;

        [Inject]
        private IPreferenceManager preferenceManager;

        /// <summary>
        /// Filled once in PostResolved; a type missing from Events makes the public SendEvent throw
        /// KeyNotFoundException.
        /// </summary>
        private readonly IDictionary<AnalyticsEventType, AnalyticsEvent> eventDictionary =
            new Dictionary<AnalyticsEventType, AnalyticsEvent>();
        /// <summary>
        /// Pending reliable events, keyed by type plus value, each paired with the resends still
        /// owed.
        /// </summary>
        private readonly IDictionary<ReliableContainer, Atomic<int>> reliableEvents =
            new Dictionary<ReliableContainer, Atomic<int>>();
        /// <summary>
        /// Scratch list reused each resend tick, because keys cannot be removed from the dictionary
        /// while it is being enumerated.
        /// </summary>
        private readonly IList<ReliableContainer> eventsToDelete = new List<ReliableContainer>();
        /// <summary>
        /// Lookup key that is mutated on every reliable call so probing the dictionary allocates
        /// nothing; it must never itself be stored as a key.
        /// </summary>
        private readonly ReliableContainer tempContainer = new ReliableContainer(AnalyticsEventType.Disabled);
        /// <summary>
        /// Resends waiting for the drain tick; its entries are the dictionary's own key objects.
        /// </summary>
        private readonly Queue<ReliableContainer> reliableEventsToSend = new Queue<ReliableContainer>();

        private IAnalyticsAdapter[] adapters;
        private SlowUpdateProc reliableResendUpdate;
        private SlowUpdateProc sendrateUpdate;

        public void PostResolved()
        {
            foreach (AnalyticsEvent analyticsEvent in Events)
            {
                eventDictionary.Add(analyticsEvent.Type, analyticsEvent);
            }

            // Adapters are taken only from components on this same GameObject.
            adapters = GetComponents<IAnalyticsAdapter>();
            foreach (IAnalyticsAdapter adapter in adapters)
            {
                adapter.Init();
            }

            // Both timers are created only here, so FixedUpdate skips them until PostResolved has
            // run.
            reliableResendUpdate = new SlowUpdateProc(ReliableResendUpdate, RelibleAnalyticsSendDeltaTime);
            sendrateUpdate = new SlowUpdateProc(SendUpdate, AnalyticsSendDeltaTime);

            // Time tracking is optional; without a helper assigned, only the warning is logged.
            if (timeTrackingHelper != null)
            {
                timeTrackingHelper.Init(preferenceManager, this);
            }
            else
            {
                Debug.LogWarningFormat("Warking without time tracking: {0}", this);
            }
        }

        public void SendEvent(AnalyticsEventType type)
        {
            SendEvent(type, string.Empty);
        }

        /// <summary>
        /// Looks up the configured event and appends the caller's text to its fixed value: a Value
        /// of "10sec" plus "xxx" is sent as "10secxxx". Disabled returns before the lookup.
        /// </summary>
        public void SendEvent(AnalyticsEventType type, string eventValue)
        {
            if (type == AnalyticsEventType.Disabled)
            {
                return;
            }

            AnalyticsEvent analyticsEvent = eventDictionary[type];
            SendEvent(analyticsEvent.EventName, analyticsEvent.ValueName, analyticsEvent.Value + eventValue);
        }

        public void SendEventReliable(AnalyticsEventType type)
        {
            SendEventReliable(type, string.Empty);
        }

        /// <summary>
        /// Sends immediately, then registers the type and value pair for later resends.
        /// </summary>
        public void SendEventReliable(AnalyticsEventType type, string eventValue)
        {
            if (type == AnalyticsEventType.Disabled)
            {
                return;
            }

            SendEvent(type, eventValue);

            tempContainer.AnalyticsEventType = type;
            tempContainer.Value = eventValue;
            Atomic<int> eventCounter;
            // The lookup uses ReliableContainer's value-based Equals and GetHashCode, so a
            // different eventValue gets its own entry.
            if (!reliableEvents.TryGetValue(tempContainer, out eventCounter))
            {
                // A copy is stored because tempContainer changes on the next call; storing it
                // directly would change a key's hash while it sits in the dictionary.
                ReliableContainer key = tempContainer.Copy();
                reliableEvents.Add(key, new Atomic<int>(AnalyticsReliableSendCount));
            }
            else
            {
                // Repeating an event that is still pending resets its count instead of adding a
                // second entry.
                eventCounter.Value = AnalyticsReliableSendCount;
            }
        }

        /// <summary>
        /// Sends at most EventsPerSendCount queued resends per tick through the public SendEvent,
        /// so each is looked up again and goes to every adapter.
        /// </summary>
        private void SendUpdate()
        {
            if (reliableEventsToSend == null || reliableEventsToSend.Count <= 0)
            {
                return;
            }
            int maxCount = Mathf.Min(reliableEventsToSend.Count, EventsPerSendCount);
            for (int i = 0; i < maxCount; i++)
            {
                ReliableContainer container = reliableEventsToSend.Dequeue();
                SendEvent(container.AnalyticsEventType, container.Value);
            }
        }

        /// <summary>
        /// Each tick queues one resend for every pending event and decrements its count. With a
        /// count of 3, an event is queued on three ticks, giving four deliveries including the
        /// immediate one; the reliable-send test expects exactly four.
        /// </summary>
        private void ReliableResendUpdate()
        {
            eventsToDelete.Clear();
            foreach (KeyValuePair<ReliableContainer, Atomic<int>> pair in reliableEvents)
            {
                ReliableContainer key = pair.Key;
                reliableEventsToSend.Enqueue(pair.Key);
                // The count is changed inside the boxed Atomic rather than by writing to the
                // dictionary, which would throw during the foreach.
                pair.Value.Value--;
                if (pair.Value.Value <= 0)
                {
                    eventsToDelete.Add(key);
                }
            }
            // Removal waits until enumeration has finished, for the same reason.
            for (int i = 0; i < eventsToDelete.Count; i++)
            {
                reliableEvents.Remove(eventsToDelete[i]);
            }
        }

        /// <summary>
        /// An empty event name drops the event; an empty value name routes to the name-only
        /// overload, so the value is not sent.
        /// </summary>
        private void SendEvent(string eventName, string valueName, string value)
        {
            if (string.IsNullOrEmpty(eventName))
            {
                return;
            }
            if (string.IsNullOrEmpty(valueName))
            {
                AdaptersBypass(adapter => adapter.SendEvent(eventName));
            }
            else
            {
                AdaptersBypass(adapter => adapter.SendEvent(eventName, valueName, value));
            }
        }

        private void FixedUpdate()
        {
            // The resend timer advances only while something is pending.
            if (reliableResendUpdate != null && reliableEvents.Count > 0)
            {
                reliableResendUpdate.ProceedOnFixedUpdate();
            }

            if (sendrateUpdate != null)
            {
                sendrateUpdate.ProceedOnFixedUpdate();
            }
        }

        /// <summary>
        /// Runs the action on each adapter in order; an exception from one adapter stops the
        /// remaining ones.
        /// </summary>
        private void AdaptersBypass(Action<IAnalyticsAdapter> action)
        {
            foreach (IAnalyticsAdapter adapter in adapters)
            {
                action(adapter);
            }
        }


        /// <summary>
        /// Lookup key pairing an event type with its appended value; equality and hashing use both
        /// fields.
        /// </summary>
        private class ReliableContainer
        {
            public AnalyticsEventType AnalyticsEventType;
            public string Value;

            public ReliableContainer(AnalyticsEventType analyticsEventType, string value = "")
            {
                AnalyticsEventType = analyticsEventType;
                Value = value;
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj))
                {
                    return false;
                }
                if (ReferenceEquals(this, obj))
                {
                    return true;
                }
                // Requires an exact type match, so a subclass instance never compares equal.
                if (obj.GetType() != GetType())
                {
                    return false;
                }
                return Equals((ReliableContainer) obj);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    // The enum value is scaled and XORed with the value's hash, using 0 for a null
                    // value; unchecked lets the multiplication wrap on overflow.
                    return ((int) AnalyticsEventType * 397) ^ (Value != null ? Value.GetHashCode() : 0);
                }
            }

            public ReliableContainer Copy()
            {
                return new ReliableContainer(AnalyticsEventType, Value);
            }

            private bool Equals(ReliableContainer other)
            {
                return AnalyticsEventType == other.AnalyticsEventType && string.Equals(Value, other.Value);
            }
        }

        /// <summary>
        /// Reference box around a value, so the count can be changed in place through the
        /// dictionary entry.
        /// </summary>
        private class Atomic<T>
        {
            public T Value;

            public Atomic(T value)
            {
                Value = value;
            }
        }
    }
}
