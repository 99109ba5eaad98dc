/*
 * String keys for the first-open time and the total play time, held as constants.
 */
namespace Brarorix.Concept.Global
{
    public static class AnalyticsKeysContainer
    {
        
        public const string FirstOpenDateTimeKey = "FirstOpenDateTime";
        public const string TotalPlayTimeKey = "TotalPlayTime";
    }
}
