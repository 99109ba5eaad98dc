/*
 * Analytics event codes passed to IAnalyticsManager. Each value is set by its explicit number, not
 * by declaration order. Disabled is 0, so it is the default.
 */
namespace Brarorix.Concept.Global.Analytics
{
    public enum AnalyticsEventType
    {
        Disabled = 0,

        // Start
        Played10Seconds = 1,
        SessionStart = 2,
        SessionAlive = 3,

        // Retention
        RetentionDay0 = 4,
        RetentionDay1 = 5,
        RetentionDay7 = 6,
        RetentionDay30 = 7,
        RetentionUserReturn = 8,

        // IAP 
        InAppOpen = 9,
        PayingUser = 10,
        InAppBuy = 11,

        // Ads
        AdsFSStart = 12,
        AdsRWStart = 13,
        AdsRWCallback = 14,

        // Level Complete
        LevelComplited = 15,
        
        /// <summary>
        /// Numbered 100, far outside the grouped range, although it sits beside the level events.
        /// </summary>
        LevelStarted = 100,

        // Time
        TimeInGame20s = 16,
        TimeInGame1m = 17,
        /// <summary>
        /// The 2m, 7m and 10m entries use 26 to 29, so numeric order differs from time order: 2m
        /// (26) sorts after 48h (25).
        /// </summary>
        TimeInGame2m = 26,
        TimeInGame3m = 27,
        TimeInGame5m = 18,
        TimeInGame7m = 28,
        TimeInGame10m = 29,
        TimeInGame15m = 19,
        TimeInGame30m = 20,
        TimeInGame1h = 21,
        TimeInGame2h = 22,
        TimeInGame8h = 23,
        TimeInGame24h = 24,
        TimeInGame48h = 25,

        TutMenu = 30,

        AudienceNumber = 40,

        AbilityUse = 50,
        
        
    }
}
