/*
 * Two checks of EventController. Through the goods manager, a listener added with the default
 * context is dropped when the scene changes, while one added with EventContextType.Global stays.
 * On a bare controller, a listener that removes itself during RaiseEvent neither stops the rest of
 * that raise nor hears the next one.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Common;
using Brarorix.Concept.Common.Test;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.LoadScene;
using NSubstitute;
using NUnit.Framework;

namespace Brarorix.Tests.Global
{
    public class EventControllerTests : GameTest
    {
        [Test]
        public void A_scene_listener_is_dropped_when_its_scene_unloads_and_a_global_one_stays()
        {
            Boot();
            List<string> heard = new List<string>();
            Bean<IGoodsManager>().AddListener<int>(GoodsType.Money, goodsEvent => heard.Add("scene"));
            Bean<IGoodsManager>().AddListener<int>(GoodsType.Money, goodsEvent => heard.Add("global"), EventContextType.Global);

            // Loading another scene unloads the booted one, which must drop the scene listener
            // before the reward is given.
            Load("Next", () => { });
            Bean<IGoodsManager>().GiveUniversalReward(GoodsType.Money, 1);

            Assert.That(heard, Is.EqualTo(new[] { "global" }));
        }

        [Test]
        public void A_listener_that_removes_itself_while_the_event_is_raised_lets_the_others_hear_it_and_hears_no_more()
        {
            // The scene manager is an NSubstitute substitute, so no real scene loads touch this
            // controller.
            EventController<TestEvent> controller = new EventController<TestEvent>(Substitute.For<ILoadSceneManager>(), false);
            List<string> heard = new List<string>();
            Action<TestEvent> once = null;
            // once is declared as null first, so the lambda can refer to itself when it removes
            // itself.
            once = testEvent =>
            {
                heard.Add("once");
                controller.RemoveListener(new TestEvent(), once);
            };
            controller.AddListener(new TestEvent(), once);
            controller.AddListener(new TestEvent(), testEvent => heard.Add("always"));

            controller.RaiseEvent(new TestEvent());
            controller.RaiseEvent(new TestEvent());

            // "always" is heard on both raises and "once" only on the first; the order also shows
            // that listeners run in the order they were added.
            Assert.That(heard, Is.EqualTo(new[] { "once", "always", "always" }));
        }
    }
}
