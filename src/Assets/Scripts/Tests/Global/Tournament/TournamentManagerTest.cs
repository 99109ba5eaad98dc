/*
 * These play-mode tests load a scene and mock the time, goods and preference managers, then take
 * the tournament manager from the scene's context. The mocked preference manager keeps every saved
 * value in this fixture's fields and returns those same objects on later loads, so the manager's
 * state carries across calls within a test. The tests check that table places strictly increase,
 * where the local player lands after scoring, how much Money rewards pay out, and that the
 * player's place number grows after the mocked clock moves two days ahead.
 */
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Goods.Test;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Concept.Menu.Result;
using Brarorix.Concept.Menu.Tournament;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NUnit.Framework;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.TestTools;
using Assert = NUnit.Framework.Assert;

namespace Brarorix.Concept.Global.Tournament.Test
{
    /// <summary>
    /// Placed in the test scene so the tests can reach the database asset through FindObjectOfType.
    /// </summary>
    public class TournametnManagerTestContent : MonoBehaviour
    {
        public TournamentDataBase DataBase;
    }
    public class TournamentManagerTest : BaseLoadSceneForTest
    {
        /// <summary>
        /// The player record handed out by the mocked load. While it is null, the next load adopts
        /// the caller's default value, and every later load returns that same object.
        /// </summary>
        private PlayerTournamentContent mainPlayerTournamentContent;
        
        protected override string SceneName => "TournamentManagerTestScene";
        /// <summary>
        /// These in-memory stores stand in for persisted preferences. Each is keyed by an int and
        /// is read and replaced by the mock's load and save handlers.
        /// </summary>
        private Dictionary<int, DateTime> dateTimes = new Dictionary<int, DateTime>();
        private Dictionary<int, List<PlayerTournamentContent>> thousandTops = new Dictionary<int, List<PlayerTournamentContent>>();
        private Dictionary<int, List<PlayerTournamentContent>> tenTops = new Dictionary<int, List<PlayerTournamentContent>>();


        private void MockPreferenceManager()
        {
            var preferenceManager = TestUtils.Mock<IPreferenceManager>();
            // ReturnsForAnyArgs runs the lambda on every call. info.Arg<string>() picks out the
            // key argument, so only the fake keys map to a store, and any other key loads null.
            preferenceManager.LoadValue<Dictionary<int, List<PlayerTournamentContent>>>(Arg.Any<string>(), Arg.Any<Dictionary<int, List<PlayerTournamentContent>>>()).ReturnsForAnyArgs((info) =>
            {
                switch (info.Arg<string>())
                {
                    case "FakeThousandTopKey":
                        {
                            return thousandTops;
                        }
                    case "FakeTenTopKey":
                        {
                            return tenTops;
                        }
                    default:
                        {
                            return null;
                        }
                }
            });
            preferenceManager.LoadValue<Dictionary<int, DateTime>>(Arg.Any<string>(), Arg.Any<Dictionary<int, DateTime>>()).ReturnsForAnyArgs((info) =>
            {
                switch (info.Arg<string>())
                {
                    case "LastTournamentPlayTimeKey":
                        {
                            return dateTimes;
                        }
                    default:
                        {
                            return null;
                        }
                }
            });

            preferenceManager.LoadValue<PlayerTournamentContent>(Arg.Any<string>(), Arg.Any<PlayerTournamentContent>()).ReturnsForAnyArgs((info) =>
            {
                switch (info.Arg<string>())
                {
                    case "PlayerTournamentInfoKey":
                        {
                            if (mainPlayerTournamentContent == null)
                            {
                                // info[1] is the default-value argument. Keeping it means the
                                // manager and the test share one instance, so changes the manager
                                // makes to it need no save to be seen.
                                mainPlayerTournamentContent = (PlayerTournamentContent)info[1];
                            }
                            return mainPlayerTournamentContent;
                        }
                    default:
                        {
                            return null;
                        }
                }
            });

            // When/Do records saves: the stored dictionary is swapped for the saved one, so the
            // next load under the same key returns it.
            preferenceManager.When(manager => manager.SaveValue<Dictionary<int, List<PlayerTournamentContent>>>(Arg.Any<string>(), Arg.Any<Dictionary<int, List<PlayerTournamentContent>>>())).Do(info =>
            {
                switch (info.Arg<string>())
                {
                    case "FakeThousandTopKey":
                        {
                            thousandTops = (Dictionary<int, List<PlayerTournamentContent>>)info[1];
                            break;
                        }
                    case "FakeTenTopKey":
                        {
                            tenTops = (Dictionary<int, List<PlayerTournamentContent>>)info[1];
                            break;
                        }
                }

            });

            preferenceManager.When(manager => manager.SaveValue<Dictionary<int, DateTime>>(Arg.Any<string>(), Arg.Any<Dictionary<int, DateTime>>())).Do(info =>
            {
                switch (info.Arg<string>())
                {
                    case "LastTournamentPlayTimeKey":
                        {
                            dateTimes = (Dictionary<int, DateTime>)info[1];
                            break;
                        }
                }
            });
            preferenceManager.When(manager => manager.SaveValue<PlayerTournamentContent>(Arg.Any<string>(), Arg.Any<PlayerTournamentContent>())).Do(info =>
            {
                switch (info.Arg<string>())
                {
                    case "LastTournamentPlayTimeKey":
                        {
                            mainPlayerTournamentContent = (PlayerTournamentContent)info[1];
                            break;
                        }
                }
            }); 
        }

        [UnityTest]
        public IEnumerator Get_tournament_table_test()
        {
            var timeManager = TestUtils.Mock<ITimeManager>();
            var goodsManager = TestUtils.Mock<IGoodsManagerForMock>();
            // DateTime.Now is evaluated once here, so the mocked clock stays fixed at that instant
            // for the whole test.
            timeManager.GetCurrentDateTime().Returns(DateTime.Now);
            MockPreferenceManager();

            // Cleared so the first load in this test adopts a fresh default instead of a player
            // left by an earlier test on the same fixture.
            mainPlayerTournamentContent = null;

            int tournamentID = 0;
            // The mocks are configured before the scene loads, and the manager is fetched from
            // context only after loading finishes.
            yield return LoadScene();


            TournamentDataBase dataBase = GameObject.FindObjectOfType<TournametnManagerTestContent>().DataBase;
            var tournamentManager = context.GetBean<ITournamentManager>();

            // The entry with the smallest Place gives the first-place threshold, and the line
            // below takes the largest Place for the last-place threshold. For example, with
            // entries (1000, 1) and (10, 100), the thresholds are 1000 and 10.
            int scorePerFirstPlace = dataBase.Tournaments[tournamentID].PlacePerScore.OrderBy(item => item.Place).First().RequiredScore;
            int scorePerLastPlace = dataBase.Tournaments[tournamentID].PlacePerScore.OrderByDescending(item => item.Place).First().RequiredScore;
            // Only the first constructor argument carries a value, the chosen threshold; all the
            // other arguments are zero.
            MissionReward missionReward = new MissionReward(scorePerFirstPlace, 0, 0, 0, 0, 0, 0, 0);

            int place = -1;
            // Before any mission is completed, the table has no local entry and each place is
            // strictly greater than the one before it.
            foreach (PlayerTournamentContent playerContnet in tournamentManager.GetTournamentTable(tournamentID))
            {
                Assert.IsFalse(playerContnet.IsLocal);
                Assert.Greater(playerContnet.GetTournamentPlace(tournamentID), place);
                place = playerContnet.GetTournamentPlace(tournamentID);
            }

            // After scoring the first-place threshold, the local player must be at index 0 with
            // place 1, and places must still strictly increase.
            tournamentManager.TournamentMissionCompleted(missionReward, tournamentID);
            place = -1;

            int localPlayerIndex = -1;
            PlayerTournamentContent localPlayer = null;
            for (int i = 0; i < tournamentManager.GetTournamentTable(tournamentID).Count; i++)
            {
                PlayerTournamentContent content = tournamentManager.GetTournamentTable(tournamentID)[i];
                Assert.Greater(content.GetTournamentPlace(tournamentID), place);
                place = content.GetTournamentPlace(tournamentID);

                if (content.IsLocal == true)
                {
                    localPlayer = content;
                    localPlayerIndex = i;
                }

            }

            Assert.IsNotNull(localPlayer);
            Assert.IsTrue(localPlayer.IsLocal);
            Assert.That(localPlayer.GetTournamentPlace(tournamentID), Is.EqualTo(1));
            Assert.That(localPlayerIndex, Is.EqualTo(0));

            // A second completion at the last-place threshold follows.
            missionReward = new MissionReward(scorePerLastPlace, 0, 0, 0, 0, 0, 0, 0);
            tournamentManager.TournamentMissionCompleted(missionReward, tournamentID);
            place = -1;
            localPlayer = null;
            int prevCount = 0;
            int postCount = 0;
            // Becomes true once the local entry is passed. Entries after the local player add to
            // prevCount and entries before it add to postCount, and the checks expect five on each
            // side, eleven entries in all.
            bool prev = false;
            for (int i = 0; i < tournamentManager.GetTournamentTable(tournamentID).Count; i++)
            {
                PlayerTournamentContent content = tournamentManager.GetTournamentTable(tournamentID)[i];

                Assert.Greater(content.GetTournamentPlace(tournamentID), place);
                place = content.GetTournamentPlace(tournamentID);

                if (content.IsLocal == true)
                {
                    localPlayer = content;
                    localPlayerIndex = i;
                    prev = true;
                }
                else
                {
                    if (prev == true)
                    {
                        prevCount++;
                    }
                    else
                    {
                        postCount++;
                    }
                }
            }

            Assert.IsNotNull(localPlayer);
            Assert.IsTrue(localPlayer.IsLocal);
            Assert.That(prevCount, Is.EqualTo(5));
            Assert.That(postCount, Is.EqualTo(5));
        }
        [UnityTest]
        public IEnumerator Rewad_test()
        {
            var timeManager = TestUtils.Mock<ITimeManager>();
            timeManager.GetCurrentDateTime().Returns(DateTime.Now);
            var goodsManager = TestUtils.Mock<IGoodsManagerForMock>();
            int money = 0;
            mainPlayerTournamentContent = null;
            // Adds up only the Money amounts passed to GiveUniversalReward and ignores every other
            // goods type.
            goodsManager.When(manger => manger.GiveUniversalReward(Arg.Any<GoodsType>(), Arg.Any<int>())).Do(info =>
            {
                switch (info.Arg<GoodsType>())
                {
                    case GoodsType.Money:
                        {
                            money += info.Arg<int>();
                            break;
                        }
                }
            });
            MockPreferenceManager();
            int tournamentID = 0;
            yield return LoadScene();


            TournamentDataBase dataBase = GameObject.FindObjectOfType<TournametnManagerTestContent>().DataBase;
            var tournamentManager = context.GetBean<ITournamentManager>();

            int scorePerFirstPlace = dataBase.Tournaments[tournamentID].PlacePerScore.OrderBy(item => item.Place).First().RequiredScore;
            MissionReward missionReward = new MissionReward(scorePerFirstPlace, 0, 0, 0, 0, 0, 0, 0);
            // Both amounts come from the tier with the smallest TopPlace, taken from the first
            // entry of each reward list.
            int firsReward = dataBase.Tournaments[tournamentID].RewardContents.OrderBy(item => item.TopPlace).First().FirstReward[0].CountOrId;
            int secondReward = dataBase.Tournaments[tournamentID].RewardContents.OrderBy(item => item.TopPlace).First().SecondReward[0].CountOrId;

            tournamentManager.TournamentMissionCompleted(missionReward, tournamentID);
            // The first completion at the first-place score must pay at least the first reward
            // amount.
            Assert.GreaterOrEqual(money, firsReward);


            // The counter is reset so the check below measures only the second payout.
            money = 0;
            tournamentManager.TournamentMissionCompleted(missionReward, tournamentID);
            // The second completion, at the same score, must pay at least the second amount yet
            // less than the first.
            Assert.GreaterOrEqual(money, secondReward);
            Assert.Greater(firsReward, money);

        }
        [UnityTest]
        public IEnumerator Move_down_test()
        {
            var timeManager = TestUtils.Mock<ITimeManager>();
            timeManager.GetCurrentDateTime().Returns(DateTime.Now);
            var goodsManager = TestUtils.Mock<IGoodsManagerForMock>();

            MockPreferenceManager();
            int tournamentID = 0;
            yield return LoadScene();


            var tournamentManager = context.GetBean<ITournamentManager>();

            // Every reward field is set to 100 to give the local player a high score before the
            // clock moves.
            MissionReward bigMissionReward = new MissionReward(100, 100, 100, 100, 100, 100, 100, 100);
            tournamentManager.TournamentMissionCompleted(bigMissionReward, tournamentID);
            int lastPlace = tournamentManager.GetMainPlayerTournamentContent().GetTournamentPlace(tournamentID);

            // The mocked clock jumps two days ahead, and PostResolved is called again so the
            // manager repeats its post-resolution step against the new time.
            timeManager.GetCurrentDateTime().Returns(DateTime.Now.AddDays(2));
            ((IPostResolved)tournamentManager).PostResolved();
            // A larger place number means a lower ranking, so the player is expected to have moved
            // down.
            Assert.Greater(tournamentManager.GetMainPlayerTournamentContent().GetTournamentPlace(tournamentID), lastPlace);
        }

    }
}
