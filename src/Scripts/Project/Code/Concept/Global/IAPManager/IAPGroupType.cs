/*
 * In-app offer groups. None is 0, so it is the default, and the others step by 100.
 */
namespace Brarorix.Concept.Global.IAPManager
{
    public enum IAPGroupType
    {
        None = 0,
        OneTimeOffer = 100,
        FirstTimePurchase = 200,
        LevelReward = 300,
    }
}
