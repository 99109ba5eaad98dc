/*
 * Drives the first-run tutorial step by step and reads its current hint from the open TutorialView
 * after each input. In the tutorial round it feeds touch-pad drags, fire and weapon-switch presses
 * and a held joystick. It then hands control to the autoplay until the menu scene is active. In
 * the menu it follows the hints through claiming the win reward, buying and equipping weapon 4 and
 * starting the next main round, where no hint remains. A second test skips the tutorial: no hint
 * appears afterwards and the tutorial shop button stays inactive.
 */
using System.Linq;
using Brarorix.Concept.Global.Analytics;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Tutorial;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Brarorix.Tests.Global
{
    public class TutorialTests : GameTest
    {
        [Test]
        public void A_first_start_points_at_the_round_s_controls_then_at_the_menu_s_buttons_each_touch_moving_it_on()
        {
            Boot();
            Do("click PrivacyPolicyView.AcceptButtonClicked");
            Assert.That(Description(), Is.EqualTo("在屏幕上滑动来瞄准"));

            // Two drag points plus 0.1 seconds of frames finish the aiming step.
            Commands.Execute("click TouchPad.OnDrag 640,360");
            Commands.Execute("click TouchPad.OnDrag 800,450");
            EngineLoop.Run(0.1f);
            Assert.That(Description(), Is.EqualTo("按下开火按钮射击"));
            Commands.Execute("click TouchPad.OnEndDrag");
            Commands.Execute("click FireButton.OnPointerDown");
            Commands.Execute("click FireButton.OnPointerUp");
            Assert.That(Description(), Is.EqualTo("点击这里切换武器"));
            Commands.Execute("click ChangeWeaponButton.OnPointerDown");
            Assert.That(Playing("ButtonClick"), Is.True, "the button's touch sound");
            Commands.Execute("click ChangeWeaponButton.OnPointerUp");
            Assert.That(Description(), Is.EqualTo("按住摇杆移动"));
            // The joystick is held for 0.5 seconds, which is not yet enough, then for a further
            // second, 1.5 in all, before it is released.
            Commands.Execute("click MoveJoystick.OnPointerDown 100,100");
            EngineLoop.Run(0.5f);
            Assert.That(Description(), Is.EqualTo("按住摇杆移动"), "held each way for a second");
            EngineLoop.Run(1f);
            Commands.Execute("click MoveJoystick.OnPointerUp");
            Assert.That(Description(), Is.EqualTo("技能冷却结束后，点击这里使用技能"));
            // The analytics log gets a step entry once the move step is done.
            Assert.That(DummyAnalyticsAdapter.LogList, Has.Member("DummyAnalyticsAdapter: TutMenu, Step, Game/Move"));

            // The player hands the round to the autoplay, which shoots the wave down and wins it.
            Commands.Execute("click PlayerControllSimulator.StartSimulation");
            // Up to 120 one-second waits give the autoplay time to win; the loop stops as soon as
            // the menu scene is active.
            for (int second = 0; second < 120 && SceneManager.GetActiveScene().name != Scenes.Menu; second++)
                Do("wait 1");
            Assert.That(Description(), Is.Null, "closed with its round");
            // The daily reward view is open on arrival in the menu and has to be closed before the
            // tutorial's menu hints appear.
            Do("click DailyRewardView.Close");

            Assert.That(Description(), Is.EqualTo("领取本局奖励"));
            Do("click WinView.Continue");
            Assert.That(Description(), Is.EqualTo("去商店看看新武器"));
            Do("click MissionsView.TutorialShopButtonClick");
            Assert.That(Description(), Is.EqualTo("用金币购买这把武器"));
            Do("click GunShopView.BuyForGoldButtonClick");
            Assert.That(Description(), Is.EqualTo("确认购买"));
            Do("click YesOrNoPopupView.FirstButtonClicked");
            // The purchase is confirmed in the dialog before weapon 4 counts as bought.
            Assert.That(Bean<IGoodsManager>().GetBoughtWeapons().Select(weapon => weapon.ID), Does.Contain(4));
            Assert.That(Description(), Is.EqualTo("装备这把武器"));
            Do("click GunShopView.UseButtonClick");
            Assert.That(Description(), Is.EqualTo("放进第一个武器槽"));
            Do("click EquipView.Item1Click");
            // Equipping through the first slot puts weapon 4 at index 0 of the equipped list.
            Assert.That(Bean<IGoodsManager>().GetEquippedWeapons()[0].ID, Is.EqualTo(4));
            Assert.That(Description(), Is.EqualTo("返回"));
            Do("click ToolbarView.BackButtonClick");
            Assert.That(Description(), Is.EqualTo("打开任务"));
            Do("click LoadoutView.MissionsButtonClicked");
            Assert.That(Description(), Is.EqualTo("开始下一局"));
            Do("click MissionsView.StartButtonClick");

            Assert.That(Description(), Is.Null);
            Assert.That(DummyAnalyticsAdapter.LogList, Has.Member("DummyAnalyticsAdapter: TutMenu, Step, Menu/Start"));
            Assert.That(SceneManager.GetSceneByName("RoundMainT1_1").isLoaded, Is.True, "the main line's next round");
            WaitForTheGameView();
            Do("click TouchPad.OnDrag 640,360");
            Do("click TouchPad.OnDrag 800,450");
            // The drags would have advanced the aiming hint in the tutorial round; here they leave
            // it closed.
            Assert.That(Description(), Is.Null, "the tutorial is over, its round's steps left or not");
        }

        [Test]
        public void Skipped_the_tutorial_shows_no_more_steps_and_its_shop_button_stays_hidden()
        {
            Boot();
            Do("click PrivacyPolicyView.AcceptButtonClicked");
            Assert.That(Description(), Is.EqualTo("在屏幕上滑动来瞄准"));

            // Skipping closes the hint at once, while the round itself goes on to its end.
            Do("click TutorialView.SkipTutorialClick");
            Assert.That(Description(), Is.Null);
            for (int second = 0; second < 120 && SceneManager.GetActiveScene().name != Scenes.Menu; second++)
                Do("wait 1");
            Do("click DailyRewardView.Close");
            // Here the round ends through the lose view instead of the win view.
            Do("click LoseView.Continue");

            Assert.That(Description(), Is.Null);
            // When the target button is inactive, Do returns a message and does not click; the
            // hidden shop button gives this one.
            Assert.That(Do("click MissionsView.TutorialShopButtonClick"), Is.EqualTo("TutorialShopButton is not active"));
        }

        /// <summary>The open tutorial view's description; null while it is closed.</summary>
        private static string Description()
        {
            // FindObjectOfType skips inactive objects by default, so a hidden tutorial view counts
            // as closed.
            TutorialView view = Object.FindObjectOfType<TutorialView>();
            // The view's descriptionText member is read by name through SceneBuilder.
            return view == null ? null : ((Text)SceneBuilder.Get(view, "descriptionText")).text;
        }

        private static bool Playing(string clip)
        {
            // True if any AudioSource is playing at this moment with a clip of the given name.
            return Object.FindObjectsOfType<AudioSource>().Any(source => source.isPlaying && source.clip.name == clip);
        }
    }
}
