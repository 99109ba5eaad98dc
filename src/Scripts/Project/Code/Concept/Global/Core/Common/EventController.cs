/*
 * Listeners are stored per runtime event class together with their context. Raising an event
 * reaches only listeners added with an event of exactly the same class, not its base classes.
 * Removal needs the same action and context it was added with. The controller can itself listen,
 * in Global context, to the scene manager's unload event and purge its Scene listeners there.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Global.LoadScene;

namespace Brarorix.Concept.Common
{
    /// <summary>
    /// A manager's event hub: listeners are kept by the class of the event they were added with; the Scene ones are
    /// dropped when a scene unloads, the Global ones stay.
    /// </summary>
    public class EventController<T> : IEventController<T> where T : BaseEvent
    {
        private readonly ILoadSceneManager loadSceneManager;
        /// <summary>
        /// Keyed by baseEvent.GetType(). A listener added twice is stored twice and called twice on
        /// each raise.
        /// </summary>
        private readonly Dictionary<Type, List<KeyValuePair<Action<T>, EventContextType>>> listeners =
            new Dictionary<Type, List<KeyValuePair<Action<T>, EventContextType>>>();

        public EventController(ILoadSceneManager loadSceneManager, bool subscribeOnSceneUnload)
        {
            this.loadSceneManager = loadSceneManager;
            if (subscribeOnSceneUnload)
            {
                SubscribeOnSceneUnload();
            }
        }

        public void SubscribeOnSceneUnload()
        {
            loadSceneManager.AddListener(new UnloadSceneEvent(), OnSceneUnload, EventContextType.Global);
        }

        public void AddListener(T baseEvent, Action<T> action, EventContextType eventContextType = EventContextType.Scene)
        {
            List<KeyValuePair<Action<T>, EventContextType>> eventListeners;
            if (!listeners.TryGetValue(baseEvent.GetType(), out eventListeners))
            {
                eventListeners = new List<KeyValuePair<Action<T>, EventContextType>>();
                listeners.Add(baseEvent.GetType(), eventListeners);
            }
            eventListeners.Add(new KeyValuePair<Action<T>, EventContextType>(action, eventContextType));
        }

        public void RemoveListener(T baseEvent, Action<T> action, EventContextType eventContextType = EventContextType.Scene)
        {
            List<KeyValuePair<Action<T>, EventContextType>> eventListeners;
            if (listeners.TryGetValue(baseEvent.GetType(), out eventListeners))
            {
                // KeyValuePair equality compares both the action and the context, so a listener
                // added as Global is not removed by a call using the default Scene. Only the first
                // matching entry goes.
                eventListeners.Remove(new KeyValuePair<Action<T>, EventContextType>(action, eventContextType));
            }
        }

        public void RaiseEvent(T baseEvent)
        {
            List<KeyValuePair<Action<T>, EventContextType>> eventListeners;
            if (!listeners.TryGetValue(baseEvent.GetType(), out eventListeners))
            {
                return;
            }
            // Iterates a copy, so a listener may add or remove listeners during the raise without
            // breaking the loop.
            foreach (KeyValuePair<Action<T>, EventContextType> listener in eventListeners.ToArray())
            {
                listener.Key(baseEvent);
            }
        }

        private void OnSceneUnload(SceneEvent sceneEvent)
        {
            foreach (List<KeyValuePair<Action<T>, EventContextType>> eventListeners in listeners.Values)
            {
                // Lists emptied here stay in the dictionary; only their entries go.
                eventListeners.RemoveAll(listener => listener.Value == EventContextType.Scene);
            }
        }
    }
}
