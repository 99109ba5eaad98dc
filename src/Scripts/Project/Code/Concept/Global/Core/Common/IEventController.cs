/*
 * Listener registration keyed by an event value. Both methods default to Scene context, so a call
 * that omits it passes Scene.
 */
using System;

namespace Brarorix.Concept.Common
{
    public interface IEventController<T>
    {
        void AddListener(T baseEvent, Action<T> action, EventContextType eventContextType = EventContextType.Scene);
        void RemoveListener(T baseEvent, Action<T> action, EventContextType eventContextType = EventContextType.Scene);
    }
}
