/*
 * Checks the Menu toolbar: its goods counters, the energy button, and the back button. The back
 * button returns from a view to its back panel, does nothing while a popup is open, and at the
 * home asks before quitting.
 */
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Menu.DailyReward;
using Brarorix.Concept.Menu.Energy;
using Brarorix.Concept.Menu.Home;
using Brarorix.Concept.Menu.Loadout;
using Brarorix.Concept.Menu.Toolbar;
using Brarorix.Concept.Menu.YesOrNoDialog;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Tests.Menu
{
    public class ToolbarTests : MenuTest
    {
        [Test]
        public void The_toolbar_counts_the_goods_goes_back_and_asks_before_quitting_the_game()
        {
            StartInMenu();
            Do("click DailyRewardView.Close");
            Transform toolbar = Open<ToolbarView>().transform;

            // After the change the crystall counter shows 7, while the money counter still shows
            // the starting 1000.
            Bean<IGoodsManager>().ChangeGoodsValue(GoodsType.Crystalls, 7);
            Assert.That(toolbar.Find("Money").GetComponent<Text>().text, Is.EqualTo("1000"));
            Assert.That(toolbar.Find("Crystalls").GetComponent<Text>().text, Is.EqualTo("7"));
            Bean<IEnergyManager>().ChangeEnergy(-3);
            // After spending 3 energy, the show output lists an Energy/7 image and no Energy/8.
            Assert.That(Do("show"), Does.Contain("Energy/7 [image]").And.Not.Contain("Energy/8"), "a unit of energy an image");

            Do("click ToolbarView.AddEnergyClick");
            Assert.That(Open<EnergyView>(), Is.Not.Null);
            Do("click EnergyView.Close");

            Do("click HomeView.PlayClick");
            Do("click ToolbarView.BackButtonClick");
            Assert.That(Open<HomeView>(), Is.Not.Null, "the loadout's back panel is the home");
            Assert.That(Open<LoadoutView>(), Is.Null);

            // The home has no back panel, so back opens the quit dialog.
            Do("click ToolbarView.BackButtonClick");
            YesOrNoPopupView dialog = Open<YesOrNoPopupView>();
            Assert.That(((Text)SceneBuilder.Get(dialog, "headerText")).text, Is.EqualTo("退出游戏"));
            // The second button confirms quitting.
            Do("click YesOrNoPopupView.SecondButtonClicked");

            Assert.That(GameHost.HasQuit, Is.True);
        }

        [Test]
        public void Back_does_nothing_over_a_popup_and_opens_the_home_from_a_view_with_no_back_panel()
        {
            StartInMenu();

            // The daily reward popup is still open at startup, so back neither closes it nor opens
            // the quit dialog.
            Do("click ToolbarView.BackButtonClick");
            Assert.That(Open<DailyRewardView>(), Is.Not.Null, "a popup is open");
            Assert.That(Open<YesOrNoPopupView>(), Is.Null);

            Do("click DailyRewardView.Close");
            Do("click HomeView.PlayClick");
            Do("click LoadoutView.MissionsButtonClicked");
            Do("click ToolbarView.BackButtonClick");
            Assert.That(Open<LoadoutView>(), Is.Not.Null, "the missions' back panel is the loadout");
            // The loadout's back panel is the home.
            Do("click ToolbarView.BackButtonClick");
            Assert.That(Open<HomeView>(), Is.Not.Null);
        }
    }
}
