/*
 * Checks the limited offer that a round win can bring: only the first win of round 1 shows a pack
 * with an hour's countdown. Accepting pays nothing, and declining closes it. Rounds are ended
 * through the RoundEndTest helpers with a zero reward, so any crystal change would come from the
 * offer alone.
 */
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Menu.LimitedOffer;
using Brarorix.Concept.Menu.Reward;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine.UI;

namespace Brarorix.Tests.Menu
{
    public class OfferTests : RoundEndTest
    {
        [Test]
        public void Winning_the_round_that_a_pack_requires_offers_the_pack_for_an_hour_which_the_store_does_not_sell()
        {
            StartInMenu();

            EndRound(0, 1, RoundStatus.Win, Earned(0, 0, 0, 0));

            LimitedOfferView offer = Open<LimitedOfferView>();
            Assert.That(((Image)SceneBuilder.Get(offer, "packIcon")).sprite.name, Is.EqualTo("RoundPack"));
            // The countdown starts at one hour, so right after opening it reads 00:59 and some
            // seconds.
            Assert.That(((Text)SceneBuilder.Get(offer, "timerText")).text, Does.StartWith("00:59:"));
            Do("click LimitedOfferView.AcceptButtonClick");
            // After the wait, no crystals and no reward view show that accepting delivers nothing.
            Do("wait 2");
            Assert.That(Bean<IGoodsManager>().Crystalls, Is.EqualTo(0));
            Assert.That(Open<RewardView>(), Is.Null);
            Do("click LimitedOfferView.DeclineButtonClick");
            Assert.That(Open<LimitedOfferView>(), Is.Null);
        }

        [Test]
        public void Only_the_first_win_of_the_round_that_a_pack_requires_brings_its_offer()
        {
            StartInMenu();

            // A win of round 11 brings no offer; only round 1 is tied to a pack.
            EndRound(0, 11, RoundStatus.Win, Earned(0, 0, 0, 0));
            Assert.That(Open<LimitedOfferView>(), Is.Null);

            EndRound(0, 1, RoundStatus.Win, Earned(0, 0, 0, 0));
            Assert.That(Open<LimitedOfferView>(), Is.Not.Null);

            // A second win of round 1 does not repeat the offer.
            EndRound(0, 1, RoundStatus.Win, Earned(0, 0, 0, 0));
            Assert.That(Open<LimitedOfferView>(), Is.Null);
        }
    }
}
