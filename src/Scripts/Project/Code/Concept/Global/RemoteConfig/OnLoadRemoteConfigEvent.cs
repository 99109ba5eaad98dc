/*
 * Carries no data; EventController matches listeners by this class alone.
 */
using Brarorix.Concept.Common;

namespace Brarorix.Concept.Global.RemoteConfig
{
    public class OnLoadRemoteConfigEvent : BaseEvent
    {
    }
}
