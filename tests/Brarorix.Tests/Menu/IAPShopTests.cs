/*
 * Checks the IAP shop with no priced packs listed, and its reward videos that grant gold and gems.
 * It also checks that a first-time pack recorded as purchased is left out of the list and refused
 * when bought again. Purchases are saved under a preference key and read again on restart.
 */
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
        public void The_shop_lists_no_paid_pack_and_its_videos_give_credits_and_gems()
        {
            StartInMenu();
            Do("click DailyRewardView.Close");
            Do("click HomeView.PackagesClick");
            // Packs() counts only the IAPItem children under InAppItemsPlace, so the tab buttons
            // and video items do not count.
            Assert.That(Packs(), Is.Empty, "the store is stripped: no pack has a price");

            Do("click IAPView.CreditsButtonClicked");
            Assert.That(Packs(), Is.Empty);

            Do("click RewardAdsItem.OnPointerClick");
            // From the starting 1000 gold, judging by ItemShopTests, the credit video adds 200.
            Assert.That(Bean<IGoodsManager>().Money, Is.EqualTo(1200));
            Do("click RewardView.AcceptClick");
            Do("click IAPView.GemsButtonClicked");
            Do("click RewardAdsItem.OnPointerClick");
            // The gems video adds 2 to the zero gems held at start and opens the reward view.
            Assert.That(Bean<IGoodsManager>().Crystalls, Is.EqualTo(2));
            Assert.That(Open<RewardView>(), Is.Not.Null);
        }

        [Test]
        public void A_first_time_pack_once_bought_is_no_longer_offered_and_buying_it_again_answers_at_once_unpaid()
        {
            StartInMenu();
            // The restart is needed so that the IAP manager reads the saved purchase list.
            Bean<IPreferenceManager>().SaveValue(KeysContainer.InAppKeys.PurchasedIAPs, new List<string> { "gems_starter" });
            RestartInMenu();

            Assert.That(Bean<IIAPManager>().GetInAppsOfType(IAPViewTab.Gems).Select(pack => pack.Id), Is.EqualTo(new[] { "gems_small" }));
            IAPResultEvent answer = null;
            // The answer is read right after Buy, so the callback must run before Buy returns.
            Bean<IIAPManager>().Buy("gems_starter", result => answer = result);
            Assert.That(answer.Success, Is.False);
        }

        private static IEnumerable<IAPItem> Packs()
        {
            return Open<IAPView>().transform.Find("InAppItemsPlace").GetComponentsInChildren<IAPItem>();
        }
    }
}
