/*
 * Checks the daily reward against its saved day index and last-claim time. The view opens by
 * itself at a menu start, and a claim pays the day's reward, advances the index and starts a
 * one-day timer. A second claim before the timer ends is refused. Backdating the saved claim time
 * and restarting makes the next day due, and a claim on the seventh day wraps the day index back
 * to zero.
 */
using System;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Menu.DailyReward;
using Brarorix.Concept.Menu.Reward;
using NUnit.Framework;
using UnityEngine.UI;

namespace Brarorix.Tests.Menu
{
    public class DailyRewardTests : MenuTest
    {
        private static readonly DailyRewardKeysContainer Keys = KeysContainer.DailyRewardKeys;

        [Test]
        public void The_daily_reward_opens_when_due_gives_the_day_s_rewards_and_refuses_a_second_claim_before_its_timer_ends()
        {
            StartInMenu();
            // The daily reward view opens by itself at a menu start, which is why the other menu
            // tests close it first.
            Assert.That(Open<DailyRewardView>(), Is.Not.Null);

            Do("click DailyRewardView.GetRewardButtonPressed");

            Assert.That(Open<RewardView>().Content.GetComponentInChildren<RewardUIItem>().CountText.text, Is.EqualTo("100"));
            Assert.That(Bean<IGoodsManager>().Money, Is.EqualTo(1100));
            // The day index goes from 0 to 1 with the first claim.
            Assert.That(Bean<IPreferenceManager>().LoadValue(Keys.CurrentDayIndexKey, 0), Is.EqualTo(1));
            Assert.That(Open<DailyRewardView>().TimerText.text, Does.StartWith("23:59:"), "a day to wait");
            Assert.That(Bean<IDailyRewardManager>().RewardAvalible(), Is.False);

            Do("click RewardView.AcceptClick");
            // A claim before the timer ends opens no reward view and leaves the gold at 1100.
            Do("click DailyRewardView.GetRewardButtonPressed");

            Assert.That(Open<RewardView>(), Is.Null);
            Assert.That(Bean<IGoodsManager>().Money, Is.EqualTo(1100));
        }

        [Test]
        public void A_day_after_the_last_claim_the_next_day_s_reward_is_due()
        {
            StartInMenu();
            Do("click DailyRewardView.GetRewardButtonPressed");
            // Moving the last claim 25 hours back makes the next day's reward due on the restart.
            Bean<IPreferenceManager>().SaveValue(Keys.LastRewardDateTimeKey, DateTime.Now.AddHours(-25));

            RestartInMenu();
            Do("click DailyRewardView.GetRewardButtonPressed");

            // Day one's 100 gold plus day two's 200 on top of the starting 1000.
            Assert.That(Bean<IGoodsManager>().Money, Is.EqualTo(1300));
            Assert.That(Bean<IPreferenceManager>().LoadValue(Keys.CurrentDayIndexKey, 0), Is.EqualTo(2));
        }

        [Test]
        public void After_the_seventh_day_a_new_week_begins()
        {
            StartInMenu();
            // Index 6 is the seventh day, and the last claim is two days old, so it is due.
            Bean<IPreferenceManager>().SaveValue(Keys.CurrentDayIndexKey, 6);
            Bean<IPreferenceManager>().SaveValue(Keys.LastRewardDateTimeKey, DateTime.Now.AddDays(-2));

            RestartInMenu();
            Do("click DailyRewardView.GetRewardButtonPressed");

            // The seventh day pays 5 gems and one bronze crate. The -1 defaults tell a stored 0
            // apart from a missing key.
            Assert.That(Bean<IGoodsManager>().Crystalls, Is.EqualTo(5));
            Assert.That(Bean<IGoodsManager>().GetGoodsValue<int>(GoodsType.BronzeCrate), Is.EqualTo(1));
            Assert.That(Bean<IPreferenceManager>().LoadValue(Keys.CurrentDayIndexKey, -1), Is.EqualTo(0));
            Assert.That(Bean<IPreferenceManager>().LoadValue(Keys.CurrentWeekIndexKey, -1), Is.InRange(0, 1));
        }
    }
}
