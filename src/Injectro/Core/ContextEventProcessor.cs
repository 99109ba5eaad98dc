/*
 * Each object has a list of delegate and bean pairs, kept in the order they were added.
 * InvokeEvents removes the list before running it, so a second call runs nothing. An event added
 * during the run is stored in a new list and waits for the next call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Injectro.Core {
	/// <summary>
	/// Keeps the events to run before a pooled object returns to its pool; each runs once.
	/// </summary>
	public class ContextEventProcessor {
		public delegate void ContextEvent (GameObject returningObject, IBean returningBean);

		private readonly IDictionary<GameObject, List<KeyValuePair<ContextEvent, IBean>>> events = new Dictionary<GameObject, List<KeyValuePair<ContextEvent, IBean>>> ();

		public bool AddEvent (GameObject ownGameObject, ContextEvent contextEvent, IBean bean) {
			List<KeyValuePair<ContextEvent, IBean>> objectEvents;
			if (!events.TryGetValue (ownGameObject, out objectEvents)) {
				objectEvents = new List<KeyValuePair<ContextEvent, IBean>> ();
				events.Add (ownGameObject, objectEvents);
			}
			objectEvents.Add (new KeyValuePair<ContextEvent, IBean> (contextEvent, bean));
			// This always returns true. A pair added twice is kept, and both copies run.
			return true;
		}

		public void InvokeEvents (GameObject ownGameObject) {
			List<KeyValuePair<ContextEvent, IBean>> objectEvents;
			if (!events.TryGetValue (ownGameObject, out objectEvents)) {
				return;
			}
			events.Remove (ownGameObject);
			foreach (KeyValuePair<ContextEvent, IBean> objectEvent in objectEvents) {
				objectEvent.Key.Invoke (ownGameObject, objectEvent.Value);
			}
		}
	}
}
