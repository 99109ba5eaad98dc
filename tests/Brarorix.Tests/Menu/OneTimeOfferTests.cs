/*
 * Checks the one-time offer after a won challenge: its gun at a 10, 20 or 30 percent discount on a
 * 50-gem price. Buying needs enough gems and a confirmation, and declining needs a second
 * confirmation. WinTheChallenge fills the stash as a finished challenge round would leave it, then
 * reloads the Menu scene so the menu reads the result.
 */
using System.Linq;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Menu.Missions;
using Brarorix.Concept.Menu.OneTimeOffer;
using Brarorix.Concept.Menu.Result;
using Brarorix.Concept.Menu.YesOrNoDialog;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine.UI;

namespace Brarorix.Tests.Menu
{
    public class OneTimeOfferTests : MenuTest
    {
        /// <summary>
        /// Weapon id of the gun that the challenge hands out, also the gun the offer sells.
        /// </summary>
        private const int Vector = 2;

        [Test]
        public void After_a_won_challenge_its_gun_is_offered_once_at_a_discount_and_bought_with_gems()
        {
            StartInMenu();
            Bean<IGoodsManager>().Crystalls = 50;
            WinTheChallenge();

            OneTimeOfferView offer = Open<OneTimeOfferView>();
            // The discount text starts with a minus sign, which is trimmed before parsing.
            int discount = int.Parse(Text(offer, "discountText").TrimStart('-'));
            Assert.That(new[] { 10, 20, 30 }, Does.Contain(discount));
            Assert.That(Text(offer, "oldPriceText"), Is.EqualTo("50"));
            // For example, at 20 percent: 50 - 50 * 20 / 100 = 40.
            Assert.That(Text(offer, "newPriceText"), Is.EqualTo((50 - 50 * discount / 100).ToString()));
            Assert.That(Text(offer, "powerText"), Is.EqualTo("35/39"));

            Do("click OneTimeOfferView.AcceptButtonClick");
            Do("click YesOrNoPopupView.FirstButtonClicked");
            // 50 gems minus the new price leaves 50 * discount / 100, for example 10 at 20
            // percent.
            Assert.That(Bean<IGoodsManager>().Crystalls, Is.EqualTo(50 * discount / 100));
            Assert.That(Bean<IGoodsManager>().GetBoughtWeapons().Select(weapon => weapon.ID), Does.Contain(Vector));
            Assert.That(Open<OneTimeOfferView>(), Is.Null);
        }

        [Test]
        public void Declining_the_offer_asks_first_and_without_the_gems_the_offer_stays_unbought()
        {
            StartInMenu();
            WinTheChallenge();

            Do("click OneTimeOfferView.AcceptButtonClick");
            // With no gems the accept button opens the not-enough-gems popup, and its second
            // button returns to the offer.
            Assert.That(Text(Open<YesOrNoPopupView>(), "headerText"), Is.EqualTo("宝石不足"));
            Do("click YesOrNoPopupView.SecondButtonClicked");
            Assert.That(Open<OneTimeOfferView>(), Is.Not.Null);

            Do("click OneTimeOfferView.DeclineButtonClick");
            YesOrNoPopupView question = Open<YesOrNoPopupView>();
            Assert.That(Text(question, "headerText"), Is.EqualTo("你确定吗？"));
            // Here the first button is the "no" answer, so clicking it keeps the offer open.
            Assert.That(Text(question, "firstButtonText"), Is.EqualTo("否"));
            Do("click YesOrNoPopupView.FirstButtonClicked");
            Assert.That(Open<OneTimeOfferView>(), Is.Not.Null, "not declined");

            Do("click OneTimeOfferView.DeclineButtonClick");
            Do("click YesOrNoPopupView.SecondButtonClicked");
            Assert.That(Open<OneTimeOfferView>(), Is.Null);
            // After the decline, only the pistol (3) owned from the start remains.
            Assert.That(Bean<IGoodsManager>().GetBoughtWeapons().Select(weapon => weapon.ID), Is.EqualTo(new[] { 3 }));
        }

        /// <summary>The challenge line's round won, as its start and end leave the stash, and back in the menu.</summary>
        private void WinTheChallenge()
        {
            IInfoStashManager stash = Bean<IInfoStashManager>();
            stash.SetLineID(1);
            stash.SetLineType(MissionsLineType.Challenge);
            stash.SetRoundID(21);
            // The challenge hands out gun 2 with six zero upgrade values.
            stash.SetOverridedWeaponsInfo(new[] { new OverridedWeaponInfo { WeaponID = Vector, WeaponUpgrades = new int[6] } });
            stash.SetRoundStatus(RoundStatus.Win);
            // An all-zero reward keeps the gem counts in the tests exact.
            stash.SetRewardForRound(new MissionReward(0, 0, 0, 0, 0, 0, 0, 0));
            Bean<ILoadSceneManager>().LoadSceneAsync(Scenes.Menu);
            Do("wait 1");
            // The daily reward popup opens with the menu and is closed so the offer can be
            // clicked.
            Do("click DailyRewardView.Close");
        }

        /// <summary>
        /// SceneBuilder.Get looks up the named field on the view; it is cast to a UI Text to read
        /// its shown text.
        /// </summary>
        private static string Text(UnityEngine.Component view, string field)
        {
            return ((Text)SceneBuilder.Get(view, field)).text;
        }
    }
}
