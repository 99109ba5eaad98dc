/*
 * Checks that analytics events reach DummyAnalyticsAdapter's log, that play-time milestones are
 * sent once the waited time passes them, and that the total play time saved in the preferences
 * keeps an already passed milestone from being sent again after a restart.
 */
using Brarorix.Concept.Global.Analytics;
using Brarorix.Concept.Global.Preference;
using NUnit.Framework;

namespace Brarorix.Tests.Global
{
    public class AnalyticsTests : GameTest
    {
        [Test]
        public void Events_reach_the_adapter_and_the_play_time_milestones_are_sent()
        {
            Boot();
            Assert.That(DummyAnalyticsAdapter.LogList, Has.Member("DummyAnalyticsAdapter: SessionStart"));
            Assert.That(DummyAnalyticsAdapter.LogList, Has.No.Member("DummyAnalyticsAdapter: TimeInGame20s"));

            // Twenty seconds of frames pass the 20s milestone but not the 1m one.
            Do("wait 20");

            Assert.That(DummyAnalyticsAdapter.LogList, Has.Member("DummyAnalyticsAdapter: TimeInGame20s"));
            Assert.That(DummyAnalyticsAdapter.LogList, Has.No.Member("DummyAnalyticsAdapter: TimeInGame1m"));
        }

        [Test]
        public void The_play_time_is_kept_across_a_restart_so_a_milestone_passed_is_not_sent_again()
        {
            Boot();
            Do("wait 60");
            Assert.That(Bean<IPreferenceManager>().LoadValue("TotalPlayTime", 0f), Is.GreaterThanOrEqualTo(60f));

            Restart();
            Do("wait 30");

            Assert.That(DummyAnalyticsAdapter.LogList, Has.No.Member("DummyAnalyticsAdapter: TimeInGame20s"));
        }

        [Test]
        public void A_reliable_event_is_sent_again_until_its_count_is_spent()
        {
            Boot();
            // The log is cleared after the boot, so only sends made by this test are counted.
            DummyAnalyticsAdapter.Reset();

            Bean<IAnalyticsManager>().SendEventReliable(AnalyticsEventType.LevelStarted, "Round1");
            Do("wait 30");

            // One reliable send is expected to produce four identical log entries within thirty
            // seconds.
            Assert.That(DummyAnalyticsAdapter.LogList.FindAll(line => line == "DummyAnalyticsAdapter: LevelStarted, Level, Round1").Count, Is.EqualTo(4));
        }
    }
}
