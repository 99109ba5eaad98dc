/*
 * Ad outcome codes. Failed is 0, so an unset value reads as Failed.
 */
namespace Brarorix.Concept.Global.Ads
{
    public enum AdsResult
    {
        Failed = 0,
        Skipped = 100,
        Finished = 200,
    }
}
