/*
 * Round-trips values through the preference manager across a restart. Every kind the managers
 * store must load back equal after the quit saves it and the boot reads it: plain numbers, enums
 * and dates, arrays, lists, dictionaries and hash sets, and the daily task and tournament player
 * objects. A second test checks that a missing key yields the given default and that a saved float
 * is read as an int by rounding.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Global.DailyTasks;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Menu.Tournament;
using NUnit.Framework;

namespace Brarorix.Tests.Global
{
    public class PreferenceTests : GameTest
    {
        [Test]
        public void Every_kind_of_value_the_managers_save_is_read_back_after_a_restart()
        {
            // A fixed local time with seconds, so the loaded value can be compared exactly.
            DateTime now = new DateTime(2024, 5, 17, 13, 45, 10, DateTimeKind.Local);
            // The player carries one score entry and one completed stage, so the nested
            // collections inside a saved object are exercised.
            PlayerTournamentContent player = new PlayerTournamentContent { NickName = "Rex", IsLocal = true };
            player.TournamentStageScores.Add(2, 340);
            player.CompletedTournamentStages.Add(1);
            DailyTask task = new DailyTask { TaskType = DailyTaskType.KillMobs, CountTarget = 10, RewardType = GoodsType.Money, RewardCount = 500 };
            // CurrentCount is set after the initializer and is expected back as 4.
            task.CurrentCount = 4;
            Boot();
            IPreferenceManager preferences = Bean<IPreferenceManager>();
            preferences.SaveValue("int", 42);
            preferences.SaveValue("long", 638500000000000000L);
            preferences.SaveValue("float", 0.25f);
            preferences.SaveValue("bool", true);
            preferences.SaveValue("string", "Rex");
            preferences.SaveValue("enum", LanguageType.Ru);
            preferences.SaveValue("date", now);
            // The negative entry, the None enum value and the trailing zero check that values and
            // order survive, not only the element count.
            preferences.SaveValue("ints", new[] { -1, 3 });
            preferences.SaveValue("goods", new[] { GoodsType.Grenades, GoodsType.None });
            preferences.SaveValue("list", new List<int> { 3, 0 });
            preferences.SaveValue("strings", new List<string> { "pack1" });
            preferences.SaveValue("upgrades", new Dictionary<int, int[]> { { 3, new[] { 1, 0, 2, 0, 0, 0 } } });
            preferences.SaveValue("dates", new Dictionary<string, DateTime> { { "pack1", now } });
            preferences.SaveValue("inProgress", new HashSet<UpgradeProgressInfo> { new UpgradeProgressInfo(3, 2, 99L) });
            preferences.SaveValue("tasks", new[] { task });
            preferences.SaveValue("player", player);
            preferences.SaveValue("tops", new Dictionary<int, List<PlayerTournamentContent>> { { 1, new List<PlayerTournamentContent> { player } } });

            // The quit saves everything above and the boot reads it back into a new manager.
            Restart();

            preferences = Bean<IPreferenceManager>();
            Assert.That(preferences.LoadValue("int", 0), Is.EqualTo(42));
            Assert.That(preferences.LoadValue("long", 0L), Is.EqualTo(638500000000000000L));
            Assert.That(preferences.LoadValue("float", 0f), Is.EqualTo(0.25f));
            Assert.That(preferences.LoadValue("bool", false), Is.True);
            Assert.That(preferences.LoadValue("string", ""), Is.EqualTo("Rex"));
            // Each default passed to LoadValue differs from the saved value, so a load that fell
            // back to its default would fail the assertion.
            Assert.That(preferences.LoadValue("enum", LanguageType.En), Is.EqualTo(LanguageType.Ru));
            Assert.That(preferences.LoadValue("date", DateTime.MinValue), Is.EqualTo(now));
            Assert.That(preferences.LoadValue("ints", new int[0]), Is.EqualTo(new[] { -1, 3 }));
            Assert.That(preferences.LoadValue("goods", new GoodsType[0]), Is.EqualTo(new[] { GoodsType.Grenades, GoodsType.None }));
            Assert.That(preferences.LoadValue("list", new List<int>()), Is.EqualTo(new[] { 3, 0 }));
            Assert.That(preferences.LoadValue("strings", new List<string>()), Is.EqualTo(new[] { "pack1" }));
            Assert.That(preferences.LoadValue("upgrades", new Dictionary<int, int[]>())[3], Is.EqualTo(new[] { 1, 0, 2, 0, 0, 0 }));
            Assert.That(preferences.LoadValue("dates", new Dictionary<string, DateTime>())["pack1"], Is.EqualTo(now));
            // The expected set is built without the 99L argument, so the comparison expects
            // UpgradeProgressInfo's equality to leave that value out.
            Assert.That(preferences.LoadValue("inProgress", new HashSet<UpgradeProgressInfo>()), Is.EquivalentTo(new[] { new UpgradeProgressInfo(3, 2) }));
            // The overload without a default is used for the task array and the objects, and the
            // first element is checked field by field.
            DailyTask loadedTask = preferences.LoadValue<DailyTask[]>("tasks")[0];
            Assert.That(new object[] { loadedTask.TaskType, loadedTask.CountTarget, loadedTask.CurrentCount, loadedTask.RewardCount },
                Is.EqualTo(new object[] { DailyTaskType.KillMobs, 10, 4, 500 }));
            PlayerTournamentContent loadedPlayer = preferences.LoadValue<PlayerTournamentContent>("player");
            Assert.That(loadedPlayer.NickName, Is.EqualTo("Rex"));
            Assert.That(loadedPlayer.TournamentStageScores[2], Is.EqualTo(340));
            Assert.That(loadedPlayer.CompletedTournamentStages, Is.EqualTo(new[] { 1 }));
            // A list of players nested inside a dictionary must come back with the player's
            // nickname intact.
            Assert.That(preferences.LoadValue<Dictionary<int, List<PlayerTournamentContent>>>("tops")[1][0].NickName, Is.EqualTo("Rex"));
        }

        [Test]
        public void A_key_never_saved_gives_the_default_and_a_float_saved_reads_back_as_the_nearest_int()
        {
            Boot();
            IPreferenceManager preferences = Bean<IPreferenceManager>();
            // 61.6 is stored as a float under the key that analytics uses for play time.
            preferences.SaveValue("TotalPlayTime", 61.6f);

            Assert.That(preferences.LoadValue("never", 7), Is.EqualTo(7));
            // Read as an int, 61.6 gives 62, the nearest int, rather than 61 as truncation would.
            Assert.That(preferences.LoadValue<int>("TotalPlayTime", 0), Is.EqualTo(62));
        }
    }
}
