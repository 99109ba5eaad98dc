/*
 * Ends tournament rounds through EndRound and checks the player's score, place, table and reward.
 * It also checks that the place and the stage's completion survive a restart.
 */
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Menu.Level;
using Brarorix.Concept.Menu.Result;
using Brarorix.Concept.Menu.Reward;
using Brarorix.Concept.Menu.Tournament;
using NUnit.Framework;

namespace Brarorix.Tests.Menu
{
    public class TournamentTests : RoundEndTest
    {
        /// <summary>
        /// The tournament index that every per-tournament query takes.
        /// </summary>
        private const int Tournament = 0;

        [Test]
        public void A_tournament_round_s_score_gives_a_place_on_the_table_and_its_reward_which_are_kept()
        {
            StartInMenu();

            // Earned(1, 0, 0, 4) gives 10 kill points plus 4 collected money, the score of 14
            // asserted below.
            EndRound(2, 31, RoundStatus.Win, Earned(1, 0, 0, 4));

            ITournamentManager tournament = Bean<ITournamentManager>();
            PlayerTournamentContent player = tournament.GetMainPlayerTournamentContent();
            Assert.That(player.GetTournamentScore(Tournament), Is.EqualTo(14));
            Assert.That(player.GetTournamentPlace(Tournament), Is.EqualTo(17), "16 below the first place's score, a point a place: 16 places after it");
            List<PlayerTournamentContent> table = tournament.GetTournamentTable(Tournament);
            // The table comes back sorted by place, and the local player's entry holds the same
            // place as the main player's content.
            Assert.That(table.Select(entry => entry.GetTournamentPlace(Tournament)), Is.Ordered.Ascending);
            Assert.That(table.Single(entry => entry.IsLocal).GetTournamentPlace(Tournament), Is.EqualTo(17));
            // The starting 1000 plus a reward of 2000.
            Assert.That(Bean<IGoodsManager>().Money, Is.EqualTo(3000), "the top hundred's first reward");
            Assert.That(Open<RewardView>(), Is.Not.Null);
            Assert.That(Bean<ILevelManager>().GetProgress(), Is.EqualTo(20f));

            RestartInMenu();

            player = Bean<ITournamentManager>().GetMainPlayerTournamentContent();
            Assert.That(player.GetTournamentPlace(Tournament), Is.EqualTo(17));
            Assert.That(player.StageIsCompleted(Tournament), Is.True);
        }

        [Test]
        public void The_top_score_takes_the_first_place_with_the_top_ten_s_reward_and_a_replay_the_smaller_second_reward()
        {
            StartInMenu();

            // 500 kills worth 5000 points put the score above every entry on the table.
            EndRound(2, 31, RoundStatus.Win, new MissionReward(0, 5000, 0, 0, 500, 0, 0, 0));

            Assert.That(Bean<ITournamentManager>().GetMainPlayerTournamentContent().GetTournamentPlace(Tournament), Is.EqualTo(1));
            // 5000 over the starting money, plus 50 crystalls for the first place.
            Assert.That(Bean<IGoodsManager>().Money, Is.EqualTo(6000));
            Assert.That(Bean<IGoodsManager>().Crystalls, Is.EqualTo(50));

            EndRound(2, 31, RoundStatus.Win, new MissionReward(0, 5000, 0, 0, 500, 0, 0, 0));

            // The replay adds only 1000 money and no crystalls.
            Assert.That(Bean<IGoodsManager>().Money, Is.EqualTo(7000));
            Assert.That(Bean<IGoodsManager>().Crystalls, Is.EqualTo(50));
        }

        [Test]
        public void A_score_below_the_table_places_beyond_its_last_place_without_a_reward()
        {
            StartInMenu();

            EndRound(2, 31, RoundStatus.Win, Earned(0, 0, 0, 0));

            // A score of zero lands somewhere between places 1000 and 1999.
            Assert.That(Bean<ITournamentManager>().GetMainPlayerTournamentContent().GetTournamentPlace(Tournament), Is.InRange(1000, 1999));
            Assert.That(Bean<IGoodsManager>().Money, Is.EqualTo(1000));
            Assert.That(Open<RewardView>(), Is.Null);
        }
    }
}
