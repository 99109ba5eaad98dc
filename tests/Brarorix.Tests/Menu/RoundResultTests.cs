using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Menu.Level;
using Brarorix.Concept.Menu.Missions;
using Brarorix.Concept.Menu.Result;
using NUnit.Framework;
using System.Collections.Generic;

namespace Brarorix.Tests.Menu
{
    public class RoundResultTests : RoundEndTest
    {
        [Test]
        public void A_won_round_pays_its_reward_and_experience_marks_it_passed_and_a_video_doubles_the_money()
        {
            StartInMenu();

            EndRound(0, 11, RoundStatus.Win, Earned(5, 2, 0, 30));

            Assert.That(Bean<IGoodsManager>().Money, Is.EqualTo(1200), "the round's 100 and the 100 earned in it");
            Assert.That(Bean<ILevelManager>().GetProgress(), Is.EqualTo(20f));
            Assert.That(Bean<IMissionsManager>().IsRoundPassed(11), Is.True);
            WinView win = Open<WinView>();
            Assert.That(win.TotalRewardText.text, Is.EqualTo("200"));
            Assert.That(win.transform.Find("doubleRewardsButton").gameObject.activeSelf, Is.True);

            Do("click WinView.DoubleRewardsButtonClick");
            Do("wait 1");

            Assert.That(Bean<IGoodsManager>().Money, Is.EqualTo(1400));
            Assert.That(win.TotalRewardText.text, Is.EqualTo("400"));
            Assert.That(win.MissionRewardText.text, Is.EqualTo("200"));
            Assert.That(win.transform.Find("doubleRewardsButton").gameObject.activeSelf, Is.False, "a reward doubles once");
        }

        [Test]
        public void A_lost_round_pays_only_what_was_earned_in_it_and_leaves_the_round_to_play()
        {
            StartInMenu();

            EndRound(0, 11, RoundStatus.Lose, Earned(3, 0, 1, 15));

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

            Assert.That(Bean<IGoodsManager>().Money, Is.EqualTo(1300));
            Assert.That(Open<WinView>().transform.Find("doubleRewardsButton").gameObject.activeSelf, Is.False);
        }

        [Test]
        public void A_main_round_won_again_pays_a_tenth_of_its_reward()
        {
            StartInMenu();
            Bean<IPreferenceManager>().SaveValue(KeysContainer.MissionsKeys.PassedRoundsKey, new List<int> { 11 });
            RestartInMenu();

            EndRound(0, 11, RoundStatus.Win, Earned(0, 0, 0, 0));

            Assert.That(Bean<IGoodsManager>().Money, Is.EqualTo(1010));
        }
    }
}
