/*
 * Keys for daily-task state. LastRefreshTasksKey's stored string differs from its field name.
 */
namespace Brarorix.Concept.Global
{
    public static class DailyTasksKeysContainer
    {
        public const string LastRefreshTasksKey = "LastRefreshDailyTasks";
        public const string LastTasksKey = "LastDailyTasksKey";
    }
}
