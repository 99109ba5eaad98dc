/*
 * Reads remote config values by RemoteConfigParameterName through four typed getters, one per
 * RemoteConfigParameterType, and offers listeners for OnLoadRemoteConfigEvent.
 */
using Brarorix.Concept.Common;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.RemoteConfig
{
    public interface IRemoteConfigManager: IBean, 
        IEventController<OnLoadRemoteConfigEvent>
    {
        long GetLongValue(RemoteConfigParameterName parameterName);
        
        double GetDoubleValue(RemoteConfigParameterName parameterName);

        string GetStringValue(RemoteConfigParameterName parameterName);

        bool GetBoolValue(RemoteConfigParameterName parameterName);
    }
}
