/*
 * Payload-free event raised after the active language changes.
 */
using Brarorix.Concept.Common;

namespace Brarorix.Concept.Global.Localization
{
    public class LanguageChangedEvent : BaseEvent
    {
        public LanguageChangedEvent() { }
    }
}
