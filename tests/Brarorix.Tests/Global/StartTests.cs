/*
 * Walks a fresh game from boot through the privacy policy prompt. Boot logs a session start and
 * waits on the first scene with the policy view open. Accepting the policy removes the view and
 * loads the tutorial round behind the loading view. That view shows the round's mission text and
 * the stash records round 11. The second test checks that acceptance outlasts a restart, so the
 * next start goes straight to the menu.
 */
using Brarorix.Concept.Global.Analytics;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Global.Loading;
using Brarorix.Concept.Menu.PrivacyPolicy;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Brarorix.Tests.Global
{
    public class StartTests : GameTest
    {
        [Test]
        public void The_start_asks_for_the_privacy_policy_and_accepting_it_loads_the_tutorial_round_through_the_loading_view()
        {
            Boot();

            Assert.That(DummyAnalyticsAdapter.LogList, Has.Member("DummyAnalyticsAdapter: SessionStart"));
            Do("wait 3");
            Assert.That(Object.FindObjectOfType<PrivacyPolicyView>(), Is.Not.Null);
            Assert.That(SceneManager.GetActiveScene().name, Is.EqualTo(GameHost.FirstScene), "nothing loads until it is accepted");

            Do("click PrivacyPolicyView.AcceptButtonClicked");

            Assert.That(Object.FindObjectOfType<PrivacyPolicyView>(), Is.Null);
            Assert.That(SceneManager.GetSceneByName(Scenes.TutorialRound).isLoaded, Is.True);
            // The view is fetched through its interface and cast, so the test reads the mission
            // label from the instance the game actually uses.
            LoadingView loading = (LoadingView)Bean<ILoadingView>();
            Assert.That(loading.MissionUpText.text, Is.EqualTo("消灭所有机器人"));
            Assert.That(Bean<IInfoStashManager>().GetRoundID(), Is.EqualTo(11));
        }

        [Test]
        public void Once_accepted_the_policy_is_not_asked_again_and_the_start_goes_to_the_menu()
        {
            // Empty builders are registered for the tutorial round and the menu, so loading them
            // builds nothing; only which scene becomes active is checked.
            SceneManager.Register(Scenes.TutorialRound, () => { });
            SceneManager.Register(Scenes.Menu, () => { });
            Boot();
            Do("click PrivacyPolicyView.AcceptButtonClicked");

            // The acceptance made before the restart is kept, which is why the policy view does
            // not come back.
            Restart();

            Assert.That(Object.FindObjectOfType<PrivacyPolicyView>(), Is.Null);
            Assert.That(SceneManager.GetActiveScene().name, Is.EqualTo(Scenes.Menu));
        }
    }
}
