/*
 * Checks the missions view. Starting a round spends energy, fills the info stash, sends analytics
 * and loads the round's scene behind the loading view. Lines and rounds unlock by passed rounds.
 * Missing energy or weak weapons open their own views. StartInMissions clicks from the home to the
 * missions, and Pass saves passed rounds and restarts, so each test begins from saved preferences.
 */
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Global.Loading;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Menu.Energy;
using Brarorix.Concept.Menu.LowPower;
using Brarorix.Concept.Menu.Missions;
using Brarorix.Concept.Menu.Upgrade;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine.SceneManagement;

namespace Brarorix.Tests.Menu
{
    public class MissionsTests : MenuTest
    {
        /// <summary>
        /// Scene name of the tutorial round; the first test checks that it is loaded after the
        /// start.
        /// </summary>
        private const string TutorialRound = "RoundMainT1_Tutorial";

        [Test]
        public void A_round_started_from_the_missions_spends_energy_fills_the_stash_and_loads_its_scene_behind_the_loading_view()
        {
            StartInMissions();
            MissionsView missions = Open<MissionsView>();
            Assert.That(missions.MissionsCountInLineText.text, Is.EqualTo("1/3"));
            Assert.That(missions.MissionDescriptionText.text, Is.EqualTo("训练场：学会移动、瞄准和射击。"));

            List<string> log = new List<string>();
            // This second log handler keeps every message, not only errors, so the analytics lines
            // can be checked.
            UnityEngine.Application.logMessageReceived += (message, stackTrace, type) => log.Add(message);

            // the touch alone, without the second of frames after it, in which the round loads and closes the loading view
            Commands.Execute("click MissionsView.StartButtonClick");

            // Starting from full energy (10), the tutorial round costs one.
            Assert.That(Bean<IEnergyManager>().GetEnergyCount(), Is.EqualTo(9));
            IInfoStashManager stash = Bean<IInfoStashManager>();
            Assert.That(new[] { stash.GetLineID(), stash.GetRoundID() }, Is.EqualTo(new[] { 0, 11 }));
            Assert.That(stash.GetRoundStatus(), Is.EqualTo(RoundStatus.None));
            Assert.That(stash.GetRoundTask(), Is.EqualTo("消灭所有机器人"));
            Assert.That(Open<LoadingView>().MissionUpText.text, Is.EqualTo("训练场：学会移动、瞄准和射击。"));
            Assert.That(log, Has.Member("Google Analytics event hit: category=d-category, action=LevelStarted, label=Level.Main_Tutorial")
                .And.Member("Analytics event: LevelStarted_Level_Main_Tutorial"), "the round's key, to both services");
            // The wait gives the scene the frames it needs to load.
            Do("wait 1");
            Assert.That(SceneManager.GetSceneByName(TutorialRound).isLoaded, Is.True);
        }

        [Test]
        public void Lines_open_by_the_round_they_name_and_a_line_s_next_round_once_the_round_before_is_passed()
        {
            StartInMissions();
            Assert.That(Lines(), Is.EqualTo(new[] { "LINE 1", "TOURNAMENT" }));
            // Do returns a message when the clicked button is inactive; with one round, there is
            // no next round yet.
            Assert.That(Do("click MissionsView.NextMissionClick"), Is.EqualTo("NextMissionButton is not active"));

            Pass(11, 1);

            Assert.That(Lines(), Is.EqualTo(new[] { "LINE 1", "CHALLENGE", "TOURNAMENT" }));
            MissionsView missions = Open<MissionsView>();
            Assert.That(missions.MissionsCountInLineText.text, Is.EqualTo("3/3"), "the first round not passed is shown");
            Do("click MissionsView.PreviousMissionClick");
            Assert.That(missions.MissionsCountInLineText.text, Is.EqualTo("2/3"));
            // 15 is the reward shown for a round already passed, a tenth of its first-time pay.
            Assert.That(missions.RewardText.text, Is.EqualTo("15"), "a passed main round pays a tenth");
            Assert.That(missions.NextMissionButton.gameObject.activeSelf, Is.True);
        }

        [Test]
        public void Without_the_energy_that_a_round_costs_the_energy_view_opens_instead()
        {
            StartInMissions();
            // Taking away all 10 energy leaves too little for any round.
            Bean<IEnergyManager>().ChangeEnergy(-10);

            Do("click MissionsView.StartButtonClick");

            Assert.That(Open<EnergyView>(), Is.Not.Null);
            // -1 means no round was put in the stash.
            Assert.That(Bean<IInfoStashManager>().GetRoundID(), Is.EqualTo(-1));
        }

        [Test]
        public void Weapons_weaker_than_the_round_open_the_low_power_view_which_cancels_upgrades_or_proceeds()
        {
            StartInMissions();
            Pass(11, 1);

            Do("click MissionsView.StartButtonClick");
            Assert.That(Open<LowPowerView>(), Is.Not.Null, "the pistol's 15 is below the round's 40");
            Do("click LowPowerView.CancelClick");
            Assert.That(Open<LowPowerView>(), Is.Null);
            // Cancelling spends no energy; it is still 10.
            Assert.That(Bean<IEnergyManager>().GetEnergyCount(), Is.EqualTo(10));

            Do("click MissionsView.StartButtonClick");
            Do("click LowPowerView.UpgradeClick");
            Assert.That(Open<UpgradeView>(), Is.Not.Null);
            Do("click ToolbarView.BackButtonClick");
            // The upgrade view is left through the toolbar and the loadout, back to the missions.
            Do("click LoadoutView.MissionsButtonClicked");

            Do("click MissionsView.StartButtonClick");
            Do("click LowPowerView.ProceedClick");
            Assert.That(Bean<IInfoStashManager>().GetRoundID(), Is.EqualTo(2));
            // Read from preferences, the 8 shows the spent energy is saved: 10 minus the round's
            // 2.
            Assert.That(Bean<IPreferenceManager>().LoadValue(KeysContainer.EnergyKeys.EnergyCountKey, 0), Is.EqualTo(8), "the round costs two");
        }

        [Test]
        public void A_challenge_round_asks_its_power_of_the_weapons_that_it_hands_out()
        {
            StartInMissions();
            Pass(11, 1);

            Do("click MissionsLineUIItem#1.ItemClick");
            Do("click MissionsView.StartButtonClick");

            Assert.That(Open<LowPowerView>(), Is.Null, "its VECTOR's 35, not the pistol's 15, meets the round's 30");
            Assert.That(Bean<IInfoStashManager>().GetRoundID(), Is.EqualTo(21));
        }

        private void StartInMissions()
        {
            StartInMenu();
            Do("click DailyRewardView.Close");
            Do("click HomeView.PlayClick");
            Do("click LoadoutView.MissionsButtonClicked");
        }

        /// <summary>Those rounds saved as passed; the program started again, back on the missions.</summary>
        private void Pass(params int[] rounds)
        {
            // The restart makes the missions manager load the saved list; the clicks then return
            // to the missions view.
            Bean<IPreferenceManager>().SaveValue(KeysContainer.MissionsKeys.PassedRoundsKey, rounds.ToList());
            RestartInMenu();
            Do("click DailyRewardView.Close");
            Do("click HomeView.PlayClick");
            Do("click LoadoutView.MissionsButtonClicked");
        }

        private static IEnumerable<string> Lines()
        {
            // Reads the name text of every line item under LinesPlace, in their order in the
            // hierarchy.
            return Open<MissionsView>().LinesPlace.GetComponentsInChildren<MissionsLineUIItem>().Select(line => line.LineNameText.text);
        }
    }
}
