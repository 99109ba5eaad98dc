/*
 * Value kinds matching the four typed getters of IRemoteConfigManager. String is 0, so it is the
 * default.
 */
namespace Brarorix.Concept.Global.RemoteConfig
{
    public enum RemoteConfigParameterType
    {
        String = 0,
        Long = 1,
        Double = 2,
        Boolean = 3,
    }
}
