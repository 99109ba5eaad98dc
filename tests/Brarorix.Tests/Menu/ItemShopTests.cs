/*
 * Checks the item shop: buying for gold or gems, refusal at an item's maximum count, and a big
 * battery that refills energy when used but is kept while the energy is full. Counts are read both
 * from the goods manager and from the shop's count text.
 */
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Menu.Energy;
using Brarorix.Concept.Menu.Items;
using NUnit.Framework;

namespace Brarorix.Tests.Menu
{
    public class ItemShopTests : MenuTest
    {
        [Test]
        public void The_item_shop_sells_items_for_gold_or_gems_up_to_their_maximum_and_a_big_battery_refills_the_energy()
        {
            StartInMenu();
            IGoodsManager goods = Bean<IGoodsManager>();
            goods.Crystalls = 15;
            Do("click DailyRewardView.Close");
            Do("click HomeView.PlayClick");
            Do("click LoadoutView.ItemsButtonClicked");

            ItemShopView shop = Open<ItemShopView>();
            Assert.That(shop.ItemNameText.text, Is.EqualTo("医疗包"), "the first item");
            Assert.That(shop.ItemGoldPriceText.text, Is.EqualTo("200"));
            // The false argument buys for gold: 1000 minus the 200 price leaves 800.
            Do("click ItemShopView.Buy false");
            Assert.That(goods.Money, Is.EqualTo(800));
            Assert.That(shop.ItemCountText.text, Is.EqualTo("X1"));
            // Setting the count to 99 puts health packs at their maximum, so the next buy must
            // charge nothing.
            goods.HealthPacks = 99;
            Do("click ItemShopView.Buy false");
            Assert.That(goods.Money, Is.EqualTo(800), "refused at the maximum");
            Assert.That(goods.HealthPacks, Is.EqualTo(99));

            Do("click ItemShopView.SelectItem BigBattery");
            Assert.That(shop.GoldBuyButton.activeSelf, Is.False, "sold for gems only");
            // The true argument buys for gems; all 15 gems are spent, so the battery costs 15.
            Do("click ItemShopView.Buy true");
            Assert.That(goods.Crystalls, Is.EqualTo(0));
            Assert.That(goods.GetGoodsValue<int>(GoodsType.BigBattery), Is.EqualTo(1));

            // The interaction button uses the selected item; while energy is full the battery is
            // kept.
            Do("click ItemShopView.InteractionClick");
            Assert.That(goods.GetGoodsValue<int>(GoodsType.BigBattery), Is.EqualTo(1), "the energy is full");
            Bean<IEnergyManager>().ChangeEnergy(-7);
            Do("click ItemShopView.InteractionClick");
            // Energy 10 minus 7 leaves 3, and the battery brings it back to 10.
            Assert.That(Bean<IEnergyManager>().GetEnergyCount(), Is.EqualTo(10));
            Assert.That(goods.GetGoodsValue<int>(GoodsType.BigBattery), Is.EqualTo(0));
            Assert.That(shop.ItemCountText.text, Is.EqualTo("X0"));
        }
    }
}
