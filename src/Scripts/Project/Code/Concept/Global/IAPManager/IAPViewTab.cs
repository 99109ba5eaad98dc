/*
 * Store tabs used to filter GetInAppsOfType. Credits is 0, so it is the default.
 */
namespace Brarorix.Concept.Global.IAPManager
{
    public enum IAPViewTab
    {
        Credits = 0,
        Gems = 100,
        Packages = 200,
    }
}
