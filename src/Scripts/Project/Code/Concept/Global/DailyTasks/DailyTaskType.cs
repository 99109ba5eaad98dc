/*
 * Daily task kinds, spaced by 100. WatchVideo is 0, so it is the default.
 */
namespace Brarorix.Concept.Global.DailyTasks
{
    public enum DailyTaskType
    {
        WatchVideo = 0,
        SpendEnergy = 100,
        KillMobs = 200,
        MakeHeadshots = 300,
    }
}
