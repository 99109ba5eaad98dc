/*
 * Covers crate opening through the item shop and through the crate manager directly. A bought
 * silver crate gives its top reward first and shows each reward in the reward view. It also
 * increments that crate's saved open counter. Bronze crates hold back their top reward for four
 * opens after one and give another within the next six. With the counter reset before every open,
 * a seeded run of bronze crates gives only gold and grenades, in about a seven-in-ten split.
 */
using System.Linq;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Menu.Crate;
using Brarorix.Concept.Menu.Reward;
using NUnit.Framework;

namespace Brarorix.Tests.Menu
{
    public class CrateTests : MenuTest
    {
        [Test]
        public void A_crate_bought_and_opened_in_the_item_shop_gives_a_top_reward_first_and_shows_each_reward()
        {
            StartInMenu();
            IGoodsManager goods = Bean<IGoodsManager>();
            // After buying and the ten-gem top reward 10 gems remain, so the silver crate takes
            // all 30.
            goods.Crystalls = 30;
            Do("click DailyRewardView.Close");
            Do("click HomeView.PlayClick");
            Do("click LoadoutView.ItemsButtonClicked");
            Do("click ItemShopView.SelectItem SilverCrate");
            Do("click ItemShopView.Buy true");

            Do("click ItemShopView.InteractionClick");
            // Three seconds cover the crate's opening; the empty view test shows the reward view
            // up by then.
            Do("wait 3");

            string[] shown = Open<RewardView>().Content.GetComponentsInChildren<RewardUIItem>().Select(item => item.CountText.text).ToArray();
            Assert.That(shown[0], Is.EqualTo("10"), "the top reward: ten gems");
            Assert.That(goods.Crystalls, Is.EqualTo(10));
            // The second reward is either 400 gold, making 1000 into 1400, or two health packs;
            // the message shows which was drawn.
            Assert.That(shown[1] == "400" && goods.Money == 1400 || shown[1] == "2" && goods.HealthPacks == 2, shown[1]);
            Assert.That(goods.GetGoodsValue<int>(GoodsType.SilverCrate), Is.EqualTo(0));
            // The saved open counter for silver crates is now 1 and the crate itself is used up.
            Assert.That(Bean<IPreferenceManager>().LoadValue(KeysContainer.CratesKeys[GoodsType.SilverCrate], 0), Is.EqualTo(1));
            Do("click RewardView.AcceptClick");
            Assert.That(Open<RewardView>(), Is.Null);
        }

        [Test]
        public void After_a_top_reward_the_next_four_crates_give_none_and_by_the_tenth_one_is_sure()
        {
            StartInMenu();
            ICrateManager crates = Bean<ICrateManager>();
            IGoodsManager goods = Bean<IGoodsManager>();
            crates.OpenCrate(GoodsType.BronzeCrate);
            // The first bronze crate gives the top reward of 5 gems.
            Assert.That(goods.Crystalls, Is.EqualTo(5));

            // Opens two to five give no gems.
            for (int open = 0; open < 4; open++)
                crates.OpenCrate(GoodsType.BronzeCrate);
            Assert.That(goods.Crystalls, Is.EqualTo(5));

            // Opens six to eleven give exactly one more top reward: 5 + 5 = 10 gems.
            for (int open = 0; open < 6; open++)
                crates.OpenCrate(GoodsType.BronzeCrate);
            Assert.That(goods.Crystalls, Is.EqualTo(10));
        }

        [Test]
        public void Simple_rewards_are_drawn_by_their_chances()
        {
            StartInMenu();
            // A fixed seed makes the 200 draws repeat from run to run.
            UnityEngine.Random.InitState(5);
            IGoodsManager goods = Bean<IGoodsManager>();
            for (int open = 0; open < 200; open++)
            {
                // The counter is reset to 0 before each open; the test expects every one of these
                // opens to give a simple reward, as the zero gems at the end show.
                Bean<IPreferenceManager>().SaveValue(KeysContainer.CratesKeys[GoodsType.BronzeCrate], 0);
                Bean<ICrateManager>().OpenCrate(GoodsType.BronzeCrate);
            }

            // Each gold reward adds 200 to the starting 1000 and each other open adds one grenade,
            // so the two counts sum to 200. For example, 29000 gold means 140 gold rewards and 60
            // grenades.
            int moneyRewards = (goods.Money - 1000) / 200;
            Assert.That(moneyRewards + goods.Grenades, Is.EqualTo(200));
            // Between 120 and 160 of 200 opens is 60 to 80 percent.
            Assert.That(moneyRewards, Is.InRange(120, 160), "seven in ten");
            Assert.That(goods.Crystalls, Is.EqualTo(0));
        }
    }
}
