using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.IAPManager;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Menu.IAP;
using Brarorix.Concept.Menu.Reward;
using NUnit.Framework;

namespace Brarorix.Tests.Menu
{
    public class IAPShopTests : MenuTest
    {
        [Test]
        public void The_shop_s_tabs_list_their_packs_a_purchase_grants_nothing_and_videos_give_credits_and_gems()
        {
            StartInMenu();
            Do("click DailyRewardView.Close");
            Do("click HomeView.PackagesClick");
            Assert.That(Packs(), Is.EqualTo(new[] { "GemsStarter", "GemsSmall" }), "the packages tab shows the gems");

            Do("click IAPView.CreditsButtonClicked");
            Assert.That(Packs(), Is.EqualTo(new[] { "CreditsSmall", "CreditsBig" }));
            Assert.That(Open<IAPView>().GetComponentsInChildren<IAPItem>()[1].SpecialOfferTextComponent.text, Is.EqualTo("超值"));

            Do("click IAPItem#1.OnPointerClick");
            Do("wait 2");
            Assert.That(Bean<IGoodsManager>().Money, Is.EqualTo(1000), "the store answers no payment");
            Assert.That(Open<RewardView>(), Is.Null);

            Do("click RewardAdsItem.OnPointerClick");
            Assert.That(Bean<IGoodsManager>().Money, Is.EqualTo(1200));
            Do("click RewardView.AcceptClick");
            Do("click IAPView.GemsButtonClicked");
            Do("click RewardAdsItem.OnPointerClick");
            Assert.That(Bean<IGoodsManager>().Crystalls, Is.EqualTo(2));
            Assert.That(Open<RewardView>(), Is.Not.Null);
        }

        [Test]
        public void A_first_time_pack_once_bought_is_no_longer_listed_and_buying_it_again_answers_at_once_unpaid()
        {
            StartInMenu();
            Bean<IPreferenceManager>().SaveValue(KeysContainer.InAppKeys.PurchasedIAPs, new List<string> { "gems_starter" });
            RestartInMenu();
            Do("click DailyRewardView.Close");

            Do("click HomeView.PackagesClick");

            Assert.That(Packs(), Is.EqualTo(new[] { "GemsSmall" }));
            IAPResultEvent answer = null;
            Bean<IIAPManager>().Buy("gems_starter", result => answer = result);
            Assert.That(answer.Success, Is.False);
        }

        private static IEnumerable<string> Packs()
        {
            return Open<IAPView>().transform.Find("InAppItemsPlace").GetComponentsInChildren<IAPItem>()
                .Select(item => item.InAppImageComponent.sprite.name);
        }
    }
}
