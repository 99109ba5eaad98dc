/*
 * Checks the daily featured weapon: an unbought gun sold at a discount of 10, 20 or 30 percent,
 * paid in gems when it has a gem price and in gold otherwise. It also checks that the choice is
 * kept for the rest of the day. Restarts in the menu reload the managers from saved preferences.
 * Moving the saved last-update date back one day makes the next start draw a new weapon and
 * discount.
 */
using System;
using System.Linq;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Menu.FeaturedWeapon;
using Brarorix.Concept.Menu.GunShop;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine.UI;

namespace Brarorix.Tests.Menu
{
    public class FeaturedWeaponTests : MenuTest
    {
        [Test]
        public void The_featured_weapon_is_an_unbought_gun_sold_at_the_day_s_discount()
        {
            StartInMenu();
            IGoodsManager goods = Bean<IGoodsManager>();
            goods.Crystalls = 100;
            goods.Money = 3000;
            int weaponID = Bean<IGunShopManager>().GetWeaponOnSale();
            int sale = Bean<IGunShopManager>().GetSaleValue();
            // The shown price is read from the config with maximum upgrades, so the test builds
            // its expected price from the same source as the view.
            WeaponConfig weapon = Bean<IWeaponManager>().GetWeaponWithMaxUpgrades(weaponID);
            bool forGems = weapon.GemPrice > 0;
            // A gem price above zero wins over the gold price; the cast drops any fraction before
            // the discount is applied.
            int price = (int)(forGems ? weapon.GemPrice : weapon.GoldPrice);
            Do("click DailyRewardView.Close");
            Do("click HomeView.PlayClick");

            Do("click LoadoutView.ArsenalButtonClicked");
            FeaturedWeaponView featured = Open<FeaturedWeaponView>();
            Assert.That(new[] { 0, 1, 2, 4 }, Does.Contain(weaponID), "the pistol is owned from the start");
            Assert.That(Text(featured, "oldPriceText"), Is.EqualTo(price.ToString()));
            // Integer arithmetic as in the view: for example, a price of 1500 at a sale of 20
            // gives 1500 * 80 / 100 = 1200.
            Assert.That(Text(featured, "newPriceText"), Is.EqualTo((price * (100 - sale) / 100).ToString()));
            Assert.That(Text(featured, "discountText"), Is.EqualTo("-" + sale + "%"));

            Do("click FeaturedWeaponView.BuyGunWithDiscount");
            // The purchase goes through only after the confirmation popup's first button.
            Do("click YesOrNoPopupView.FirstButtonClicked");
            Assert.That(forGems ? goods.Crystalls : goods.Money, Is.EqualTo((forGems ? 100 : 3000) - price * (100 - sale) / 100));
            Assert.That(goods.GetBoughtWeapons().Select(bought => bought.ID), Does.Contain(weaponID));
            Assert.That(Text(featured, "discountText"), Is.Empty, "sold");
            // A second click on the sold offer must not add the gun again, so it is counted
            // exactly once.
            Do("click FeaturedWeaponView.BuyGunWithDiscount");
            Assert.That(goods.GetBoughtWeapons().Count(bought => bought.ID == weaponID), Is.EqualTo(1));
        }

        [Test]
        public void Each_day_the_featured_weapon_is_drawn_from_the_guns_not_yet_bought_and_kept_for_that_day()
        {
            StartInMenu();
            Bean<IGoodsManager>().AddBoughtWeapon(0);
            Bean<IGoodsManager>().AddBoughtWeapon(1);
            Bean<IGoodsManager>().AddBoughtWeapon(4);
            // Dating the last sales update to yesterday makes the restart below treat the day as
            // new and draw a fresh weapon.
            Bean<IPreferenceManager>().SaveValue(KeysContainer.SalesKeys.LastSalesUpdateDateKey, DateTime.Now.Date.AddDays(-1).Ticks);

            RestartInMenu();
            // Guns 0, 1 and 4 are bought, and the pistol is owned from the start, so 2 is the only
            // gun left to draw.
            Assert.That(Bean<IGunShopManager>().GetWeaponOnSale(), Is.EqualTo(2));
            int sale = Bean<IGunShopManager>().GetSaleValue();
            Assert.That(new[] { 10, 20, 30 }, Does.Contain(sale));

            // Buying the featured gun on the same day does not redraw it; the saved weapon and
            // discount stay until the date changes.
            Bean<IGoodsManager>().AddBoughtWeapon(2);
            RestartInMenu();
            Assert.That(Bean<IGunShopManager>().GetWeaponOnSale(), Is.EqualTo(2), "the same day");
            Assert.That(Bean<IGunShopManager>().GetSaleValue(), Is.EqualTo(sale));

            Bean<IPreferenceManager>().SaveValue(KeysContainer.SalesKeys.LastSalesUpdateDateKey, DateTime.Now.Date.AddDays(-1).Ticks);
            RestartInMenu();
            // With every gun owned, the redraw finds none and reports -1.
            Assert.That(Bean<IGunShopManager>().GetWeaponOnSale(), Is.EqualTo(-1), "nothing left to sell");
        }

        /// <summary>
        /// SceneBuilder.Get looks up the named field on the view; it is cast to a UI Text to read
        /// what the player sees.
        /// </summary>
        private static string Text(UnityEngine.Component view, string field)
        {
            return ((Text)SceneBuilder.Get(view, field)).text;
        }
    }
}
