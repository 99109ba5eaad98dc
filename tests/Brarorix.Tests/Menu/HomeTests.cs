/*
 * Checks the home view after start-up: its news header cycles on swipes, and each button opens its
 * screen. After a round, reloading the Menu scene opens the missions view instead of the home. The
 * daily reward view opens at the first start and is closed first, so the clicks that follow reach
 * the home.
 */
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Menu.DailyReward;
using Brarorix.Concept.Menu.Home;
using Brarorix.Concept.Menu.IAP;
using Brarorix.Concept.Menu.Loadout;
using Brarorix.Concept.Menu.Missions;
using Brarorix.Concept.Menu.Options;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine.SceneManagement;

namespace Brarorix.Tests.Menu
{
    public class HomeTests : MenuTest
    {
        [Test]
        public void Home_opens_after_the_start_its_news_switch_and_its_buttons_open_their_screens()
        {
            StartInMenu();

            Assert.That(SceneManager.GetActiveScene().name, Is.EqualTo(Scenes.Menu));
            HomeView home = Open<HomeView>();
            Assert.That(home.NewsHeader.text, Is.EqualTo("新武器"));
            // The daily reward popup covers the home on a first start, so it must be closed before
            // the swipes and clicks below.
            Assert.That(Open<DailyRewardView>(), Is.Not.Null, "the first day's reward is due");
            Do("click DailyRewardView.Close");

            // Two pages of news: one left swipe shows the second page, and the next one wraps back
            // to the first.
            SwipeNewsLeft();
            Assert.That(home.NewsHeader.text, Is.EqualTo("每日奖励"));
            SwipeNewsLeft();
            Assert.That(home.NewsHeader.text, Is.EqualTo("新武器"), "the news go round");

            Do("click HomeView.OptionsClick");
            Assert.That(Open<OptionsView>(), Is.Not.Null);
            Do("click OptionsView.CloseButtonClick");
            Do("click HomeView.DailyRewardClick");
            Assert.That(Open<DailyRewardView>(), Is.Not.Null);
            Do("click DailyRewardView.Close");
            Do("click HomeView.PackagesClick");
            Assert.That(Open<IAPView>(), Is.Not.Null);
            Do("click IAPView.Close");
            Do("click HomeView.PlayClick");
            Assert.That(Open<LoadoutView>(), Is.Not.Null);
            Assert.That(Open<HomeView>(), Is.Null, "a content view replaces the home");
        }

        [Test]
        public void After_a_round_the_menu_opens_on_the_missions()
        {
            StartInMenu();
            // Setting a line id in the stash stands for a round having been played; the menu
            // checks this on load.
            Bean<IInfoStashManager>().SetLineID(0);

            Bean<ILoadSceneManager>().LoadSceneAsync(Scenes.Menu);
            // The wait lets the asynchronous scene load finish before the views are looked for.
            Do("wait 1");

            Assert.That(Open<MissionsView>(), Is.Not.Null);
            Assert.That(Open<HomeView>(), Is.Null);
        }

        /// <summary>The finger drags the news to the left and lifts: the news' pointer up comes before the drag's end.</summary>
        private static void SwipeNewsLeft()
        {
            // The drag starts at 640,360 and moves to 400,360, a 240-pixel move to the left at the
            // same height.
            Do("click NewsScrollRect.OnBeginDrag 640,360");
            Do("click NewsScrollRect.OnDrag 400,360");
            Do("click HomeView.NewsScrollPointerUp");
            Do("click NewsScrollRect.OnEndDrag");
        }
    }
}
