using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Menu.Missions;
using Brarorix.Concept.Menu.Result;
using Brarorix.Host;
using UnityEngine;

namespace Brarorix.Tests.Menu
{
    /// <summary>The Menu reached after a round as the round's scenario leaves it: the info stash holds the round that
    /// the missions started, its result and its reward, and the Menu is loaded again.</summary>
    public abstract class RoundEndTest : MenuTest
    {
        /// <summary>
        /// The stash is filled before the Menu loads so that the Menu finds this round's line,
        /// round, weapons, status and reward. The "wait 1" gives the async load time to finish.
        /// </summary>
        protected void EndRound(int lineID, int roundID, RoundStatus status, MissionReward reward)
        {
            MissionsDatabase missions = Resources.Load<MissionsDatabase>(nameof(MissionsDatabase));
            IInfoStashManager stash = Bean<IInfoStashManager>();
            stash.SetLineID(lineID);
            stash.SetLineType(missions.GetLineByID(lineID).LineType);
            stash.SetRoundID(roundID);
            stash.SetOverridedWeaponsInfo(missions.GetRoundByID(roundID).OverridedWeapons);
            stash.SetRoundStatus(status);
            stash.SetRewardForRound(reward);
            Bean<ILoadSceneManager>().LoadSceneAsync(Scenes.Menu);
            Do("wait 1");
        }

        /// <summary>A round's earnings: kills, headshots, multikills and the money picked up.</summary>
        protected static MissionReward Earned(int kills, int headshots, int multikills, int money)
        {
            // Ten points a kill and a headshot, twenty a multikill, and the money as it is. For
            // example, Earned(3, 0, 1, 15) gives 30 + 0 + 20 + 15 = 65.
            return new MissionReward(0, kills * 10, headshots * 10, multikills * 20, kills, headshots, multikills, money);
        }
    }
}
