/*
 * Checks how a finished round is paid and recorded in the Menu. One test plays the tutorial round
 * through the player simulator, and the others fake a round's end with EndRound. Money starts at
 * 1000, so every expected balance is 1000 plus the round's payout.
 */
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Menu.Level;
using Brarorix.Concept.Menu.Missions;
using Brarorix.Concept.Menu.Result;
using NUnit.Framework;
using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Tests.Menu
{
    public class RoundResultTests : RoundEndTest
    {
        [Test]
        public void A_round_won_by_play_shows_and_pays_what_it_earned_marks_it_passed_and_a_video_doubles_the_money()
        {
            Boot();
            Do("click PrivacyPolicyView.AcceptButtonClicked");
            Do("click PlayerControllSimulator.StartSimulation");
            // The simulator plays until the win view appears, bounded by 60 seconds of game time.
            while (Open<WinView>() == null && Time.time < 60f)
                EngineLoop.Frame();

            MissionReward earned = Bean<IInfoStashManager>().GetRewardForRound();
            Assert.That(earned.KillCount, Is.GreaterThanOrEqualTo(1));
            // The total adds round 11's mission reward of 100 to the earned points and the money
            // collected.
            int total = 100 + earned.KillPoints + earned.HeadShotsPoints + earned.MultikillPoints + earned.CollectedMoneyCount;
            WinView win = Open<WinView>();
            Assert.That(win.MissionRewardText.text, Is.EqualTo("100"), "the tutorial round's reward");
            Assert.That(win.KillRewardText.text, Is.EqualTo(earned.KillPoints.ToString()));
            Assert.That(win.HeadshotsRewardText.text, Is.EqualTo(earned.HeadShotsPoints.ToString()));
            Assert.That(win.MultikillRewardText.text, Is.EqualTo(earned.MultikillPoints.ToString()));
            Assert.That(win.CollectedMoneyText.text, Is.EqualTo(earned.CollectedMoneyCount.ToString()));
            Assert.That(win.TotalRewardText.text, Is.EqualTo(total.ToString()));
            Assert.That(Bean<IGoodsManager>().Money, Is.EqualTo(1000 + total));
            Assert.That(Bean<ILevelManager>().GetProgress(), Is.EqualTo(20f));
            // Round 11 is the tutorial round that the simulator has just won.
            Assert.That(Bean<IMissionsManager>().IsRoundPassed(11), Is.True);

            Do("click WinView.DoubleRewardsButtonClick");
            Assert.That(win.TotalRewardText.text, Is.EqualTo((2 * total).ToString()));
            // The second click is refused with the command's message, because the button is no
            // longer active.
            Assert.That(Do("click WinView.DoubleRewardsButtonClick"), Is.EqualTo("doubleRewardsButton is not active"), "a reward doubles once");
            Do("click WinView.Continue");
            Assert.That(Open<WinView>(), Is.Null);
            // Continue keeps the doubled total, so the balance is 1000 plus twice the total.
            Assert.That(Do("show"), Does.Contain("Money: " + (1000 + 2 * total)));
        }

        [Test]
        public void A_lost_round_pays_only_what_was_earned_in_it_and_leaves_the_round_to_play()
        {
            StartInMenu();

            // Earned(3, 0, 1, 15) gives 30 kill points, 20 multikill points and 15 collected
            // money, 65 in all.
            EndRound(0, 11, RoundStatus.Lose, Earned(3, 0, 1, 15));

            // 1000 + 65: a lost round adds no mission reward.
            Assert.That(Bean<IGoodsManager>().Money, Is.EqualTo(1065));
            Assert.That(Bean<IMissionsManager>().IsRoundPassed(11), Is.False);
            Assert.That(Open<LoseView>().TotalRewardText.text, Is.EqualTo("65"));
            Assert.That(Open<WinView>(), Is.Null);
        }

        [Test]
        public void A_won_challenge_pays_its_reward_without_a_double_by_video()
        {
            StartInMenu();

            EndRound(1, 21, RoundStatus.Win, Earned(0, 0, 0, 0));

            // The challenge's win leaves 1300, which is 300 over the starting money.
            Assert.That(Bean<IGoodsManager>().Money, Is.EqualTo(1300));
            Assert.That(Open<WinView>().transform.Find("doubleRewardsButton").gameObject.activeSelf, Is.False);
        }

        [Test]
        public void A_main_round_won_again_pays_a_tenth_of_its_reward()
        {
            StartInMenu();
            // Marks round 11 as passed in the saved preferences; the restart makes the managers
            // load it.
            Bean<IPreferenceManager>().SaveValue(KeysContainer.MissionsKeys.PassedRoundsKey, new List<int> { 11 });
            RestartInMenu();

            EndRound(0, 11, RoundStatus.Win, Earned(0, 0, 0, 0));

            // 10 over the starting money, a tenth of round 11's reward of 100.
            Assert.That(Bean<IGoodsManager>().Money, Is.EqualTo(1010));
        }
    }
}
