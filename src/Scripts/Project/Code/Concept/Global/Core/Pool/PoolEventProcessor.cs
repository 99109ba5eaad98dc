/*
 * For each pooled object, handlers are combined with + and run in the order added by InvokeEvents.
 * InvokeEvents removes the entry before calling it, so a handler that adds an event for the same
 * object queues it for the next return, not this one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Concept.Common.Pool
{
    /// <summary>
    /// Keeps the events to run before a pooled object returns to its pool; each runs once.
    /// </summary>
    public class PoolEventProcessor
    {
        public delegate void PoolEvent(GameObject poolingObject);

        private readonly Dictionary<GameObject, PoolEvent> events = new Dictionary<GameObject, PoolEvent>();

        public void AddEvent(GameObject poolingObject, PoolEvent poolEvent)
        {
            PoolEvent objectEvents;
            events.TryGetValue(poolingObject, out objectEvents);
            events[poolingObject] = objectEvents + poolEvent;
        }

        public void InvokeEvents(GameObject poolingObject)
        {
            PoolEvent objectEvents;
            if (events.TryGetValue(poolingObject, out objectEvents))
            {
                events.Remove(poolingObject);
                objectEvents(poolingObject);
            }
        }
    }
}
