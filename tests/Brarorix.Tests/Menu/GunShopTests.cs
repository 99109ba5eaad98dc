/*
 * Walks through the gun shop. It checks a refused gold purchase that offers the IAP shop, a
 * confirmed gem purchase, and a gold purchase that spends all the money, each checked against the
 * goods manager. The shop view is looked up once and reused, so the later asserts read the same
 * view as it refreshes after each click.
 */
using System.Linq;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Menu.GunShop;
using Brarorix.Concept.Menu.IAP;
using Brarorix.Concept.Menu.YesOrNoDialog;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine.UI;

namespace Brarorix.Tests.Menu
{
    public class GunShopTests : MenuTest
    {
        [Test]
        public void The_gun_shop_sells_the_guns_of_a_type_for_gold_or_gems_once_confirmed_and_without_enough_offers_the_IAP_shop()
        {
            StartInMenu();
            IGoodsManager goods = Bean<IGoodsManager>();
            // With 60 gems and the starting gold, which is 1000 judging by ItemShopTests, the
            // 1500-gold rifle cannot be afforded.
            goods.Crystalls = 60;
            Do("click DailyRewardView.Close");
            Do("click HomeView.PlayClick");
            Do("click LoadoutView.ArsenalButtonClicked");

            Do("click FeaturedWeaponView.GunTypeButtonClick 100");
            GunShopView shop = Open<GunShopView>();
            Assert.That(Text(shop, "gunNameText"), Is.EqualTo("M4步枪"), "the first rifle");
            Assert.That(Text(shop, "goldPriceText"), Is.EqualTo("1500"));
            Do("click GunShopView.BuyForGoldButtonClick");
            Assert.That(Text(Open<YesOrNoPopupView>(), "headerText"), Is.EqualTo("金币不足"));
            // On the not-enough-gold popup, the first button leads to the IAP shop.
            Do("click YesOrNoPopupView.FirstButtonClicked");
            Assert.That(Open<IAPView>(), Is.Not.Null);
            Do("click IAPView.Close");

            // The second gun container (index 1) selects the next gun of the type.
            Do("click ViewGunContainer#1.OnPointerDown");
            Assert.That(Text(shop, "gunNameText"), Is.EqualTo("冲锋枪"));
            Do("click GunShopView.BuyForGemButtonClick");
            Assert.That(Text(Open<YesOrNoPopupView>(), "headerText"), Is.EqualTo("购买"), "asked first");
            Assert.That(goods.Crystalls, Is.EqualTo(60));
            Do("click YesOrNoPopupView.FirstButtonClicked");
            // 60 gems minus 10 left shows this gun costs 50 gems; nothing is spent before the
            // confirmation.
            Assert.That(goods.Crystalls, Is.EqualTo(10));
            Assert.That(goods.GetBoughtWeapons().Select(weapon => weapon.ID), Does.Contain(2));
            Assert.That(((Button)SceneBuilder.Get(shop, "useButton")).gameObject.activeSelf, Is.True, "an owned gun is used, not sold");
            // The type button's counter reads owned over total for that type after the purchase.
            Assert.That(shop.transform.Find("TypeButtons/Rifle/CounText").GetComponent<Text>().text, Is.EqualTo("1/3"), "rifles owned");

            // 2500 gold is exactly the shotgun's price, so a full spend leaves zero.
            goods.Money = 2500;
            Do("click ShotGun.OnPointerClick");
            Do("click GunShopView.BuyForGoldButtonClick");
            Do("click YesOrNoPopupView.FirstButtonClicked");
            Assert.That(goods.Money, Is.EqualTo(0));
            // Bought weapons keep purchase order: the pistol owned from the start, then gun 2,
            // then the shotgun (1).
            Assert.That(goods.GetBoughtWeapons().Select(weapon => weapon.ID), Is.EqualTo(new[] { 3, 2, 1 }));
            Assert.That(Open<YesOrNoPopupView>(), Is.Null);
        }

        private static string Text(UnityEngine.Component view, string field)
        {
            return ((Text)SceneBuilder.Get(view, field)).text;
        }
    }
}
