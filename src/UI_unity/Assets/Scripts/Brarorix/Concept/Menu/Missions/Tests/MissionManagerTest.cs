/*
 * Play-mode tests for mission progress. Each test stubs managers with NSubstitute before
 * LoadScene, then loads MissionManagerTestScene and checks what the scene's objects did with them.
 * The tests cover three cases: a won round loads and saves the passed-rounds list and shows the
 * win result, a later round reports to the tournament manager, and a given passed-rounds list
 * yields a given number of available mission lines.
 */
using System.Collections;
using System.Collections.Generic;
using Assert = NUnit.Framework.Assert;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.Preference;
using NSubstitute;
using Brarorix.Concept.Menu.Result;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Common;
using NUnit.Framework;
using static Brarorix.Concept.Global.KeysContainer;
using Brarorix.Concept.Menu.Tournament;

namespace Brarorix.Concept.Menu.Missions.Test
{
	public class MissionManagerTest : Brarorix.Injectro.Test.Integration.BaseLoadSceneForTest
	{
		protected override string SceneName {
			get {
			    return "MissionManagerTestScene";
			}
		}

        [UnityEngine.TestTools.UnityTest]
        public IEnumerator Load_And_Save_Passed_Rounds()
	    {
	        var preferenceManager = TestUtils.Mock<IPreferenceManager>();
	        // Any key returns an empty list, so the run starts with no passed rounds.
	        preferenceManager.LoadValue<List<int>>(Arg.Any<string>(), Arg.Any<List<int>>()).Returns(new List<int>());
            
            var tournamentManager = TestUtils.Mock<ITournamentManager>();

            var infoStashManager = TestUtils.Mock<IInfoStashManager>();
	        infoStashManager.GetRoundID().Returns(1);
	        infoStashManager.GetRoundStatus().Returns(RoundStatus.Win);
	        infoStashManager.GetRewardForRound()
                .Returns(new MissionReward(1, 1, 1, 1, 1, 1, 1, 1));

            // Loading after stubbing lets the scene's code see round 1 won with a reward of all
            // ones.
            yield return LoadScene();

	        var winView = context.GetBean<IWinView>();
	        preferenceManager.Received().LoadValue<List<int>>(MissionsKeys.PassedRoundsKey, Arg.Any<List<int>>());
	        preferenceManager.Received().SaveValue<List<int>>(MissionsKeys.PassedRoundsKey, Arg.Any<List<int>>());
	        winView.Received().ShowResult(Arg.Any<MissionReward>());

            infoStashManager.GetRoundID().Returns(10);
            infoStashManager.GetLineID().Returns(4);
            infoStashManager.GetRoundStatus().Returns(RoundStatus.Win);
            infoStashManager.GetRewardForRound().Returns(new MissionReward(10, 10, 10, 10, 10, 10, 10, 10));

            yield return LoadScene();

            // The second argument must be exactly 0; only the reward is left open.
            tournamentManager.Received().TournamentMissionCompleted(Arg.Any<MissionReward>(), 0);
	    }

	    [UnityEngine.TestTools.UnityTest]
        public IEnumerator Line_Unlock_Condition()
	    {
	        var preferenceManager = TestUtils.Mock<IPreferenceManager>();
	        var passedList = new List<int>();
	        passedList.Add(0);
	        // Only round 0 is passed, and the test expects two available lines for that.
	        preferenceManager.LoadValue<List<int>>(Arg.Any<string>(), Arg.Any<List<int>>()).Returns(passedList);

            yield return LoadScene();

	        var missionsManager = context.GetBean<IMissionsManager>(); 
	        var avaibleMissionsLines = missionsManager.GetAvaibleMissionsLines();

            Assert.That(avaibleMissionsLines.Count, Is.EqualTo(2));
	    }

        [UnityEngine.TestTools.UnityTest]
        public IEnumerator Support_Line_Unlock_Condition()
        {
            var preferenceManager = TestUtils.Mock<IPreferenceManager>();

            // Calling the substitute with the key and then Returns stubs that exact call; here
            // rounds 1 to 4 count as passed, which must give two lines.
            var passedRoundsCall = preferenceManager.LoadValue<List<int>>(MissionsKeys.PassedRoundsKey, Arg.Any<List<int>>());
            var passedList = new List<int>();
            passedList.Add(1);
            passedList.Add(2);
            passedList.Add(3);
            passedList.Add(4);
            passedRoundsCall.Returns(passedList);

            yield return LoadScene();

            var missionsManager = context.GetBean<IMissionsManager>();
            var avaibleMissionsLines = missionsManager.GetAvaibleMissionsLines();

            Assert.That(avaibleMissionsLines.Count, Is.EqualTo(2));

            // Stubbing the same call again replaces the earlier return, so after the reload rounds
            // 1 to 5 are passed and one more line must open, three in all.
            var updatedPassedRoundsCall = preferenceManager.LoadValue<List<int>>(MissionsKeys.PassedRoundsKey, Arg.Any<List<int>>());
            var updatedPassedList = new List<int>();
            updatedPassedList.Add(1);
            updatedPassedList.Add(2);
            updatedPassedList.Add(3);
            updatedPassedList.Add(4);
            updatedPassedList.Add(5);
            updatedPassedRoundsCall.Returns(updatedPassedList);

            yield return LoadScene();

            missionsManager = context.GetBean<IMissionsManager>();
            avaibleMissionsLines = missionsManager.GetAvaibleMissionsLines();

            Assert.That(avaibleMissionsLines.Count, Is.EqualTo(3));
        }
	}
}
