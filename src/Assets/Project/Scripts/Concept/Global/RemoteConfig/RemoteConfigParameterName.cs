/*
 * Names the remote config values read through IRemoteConfigManager. MobHealth is 0, so it is the
 * default value.
 */
namespace Brarorix.Concept.Global.RemoteConfig
{
    public enum RemoteConfigParameterName
    {
        MobHealth = 0,
        MobDamage = 1,
        MobQuantity = 2,
        CameraAcceleration = 3,
        CameraFlinch = 4,
        AudienceNumber = 5,
        IsSystemLanguage = 6,
        IsAutoAttack = 7
    }
}
