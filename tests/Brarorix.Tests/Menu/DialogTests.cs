/*
 * Checks two menu overlays. A yes-or-no dialog appears when a gem purchase cannot be paid for. Its
 * second button just closes it, while its first opens the in-app purchase view and still buys
 * nothing. The empty view sits over the item shop while a crate opens, and once the crate is open
 * the reward view replaces it.
 */
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Menu.Empty;
using Brarorix.Concept.Menu.IAP;
using Brarorix.Concept.Menu.Items;
using Brarorix.Concept.Menu.Reward;
using Brarorix.Concept.Menu.YesOrNoDialog;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine.UI;

namespace Brarorix.Tests.Menu
{
    public class DialogTests : MenuTest
    {
        [Test]
        public void Without_the_gems_the_yes_or_no_dialog_offers_the_shop_no_closes_it_and_yes_opens_it()
        {
            StartInMenu();
            Do("click DailyRewardView.Close");
            Do("click HomeView.PlayClick");
            Do("click LoadoutView.ItemsButtonClicked");
            Do("click ItemShopView.SelectItem SmallBattery");

            // A menu start has no gems, so buying the small battery opens the dialog in place of a
            // purchase.
            Do("click ItemShopView.Buy true");
            YesOrNoPopupView dialog = Open<YesOrNoPopupView>();
            Assert.That(((Text)SceneBuilder.Get(dialog, "headerText")).text, Is.EqualTo("宝石不足"));
            Assert.That(((Text)SceneBuilder.Get(dialog, "firstButtonText")).text, Is.EqualTo("是"));
            // The second button closes the dialog and opens no shop.
            Do("click YesOrNoPopupView.SecondButtonClicked");
            Assert.That(Open<YesOrNoPopupView>(), Is.Null);
            Assert.That(Open<IAPView>(), Is.Null);

            Do("click ItemShopView.Buy true");
            // The first button closes the dialog and opens the in-app purchase view; the battery
            // count stays at 0.
            Do("click YesOrNoPopupView.FirstButtonClicked");
            Assert.That(Open<YesOrNoPopupView>(), Is.Null);
            Assert.That(Open<IAPView>(), Is.Not.Null);
            Assert.That(Bean<IGoodsManager>().GetGoodsValue<int>(GoodsType.SmallBattery), Is.EqualTo(0));
        }

        [Test]
        public void The_empty_view_covers_the_item_shop_while_a_crate_opens()
        {
            StartInMenu();
            // The crate is given directly, so no purchase is needed to open it.
            Bean<IGoodsManager>().ChangeGoodsValue(GoodsType.BronzeCrate, 1);
            Do("click DailyRewardView.Close");
            Do("click HomeView.PlayClick");
            Do("click LoadoutView.ItemsButtonClicked");
            Do("click ItemShopView.SelectItem BronzeCrate");

            Do("click ItemShopView.InteractionClick");
            // While the crate opens, the empty view is open alongside the item shop, which stays
            // open under it.
            Assert.That(Open<EmptyView>(), Is.Not.Null);
            Assert.That(Open<ItemShopView>(), Is.Not.Null);

            // Three seconds later the empty view is gone, the reward view is up and the crate is
            // used up.
            Do("wait 3");
            Assert.That(Open<EmptyView>(), Is.Null);
            Assert.That(Open<RewardView>(), Is.Not.Null);
            Assert.That(Bean<IGoodsManager>().GetGoodsValue<int>(GoodsType.BronzeCrate), Is.EqualTo(0));
        }
    }
}
