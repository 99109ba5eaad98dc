/*
 * Runs a play-mode scenario in a dedicated scene, stepping the tutorial manager through three
 * agents in order. PrepareToTest mocks the privacy policy view and the scene loader so that no
 * real UI or scene events are needed. It captures the manager's load-scene listener and fires it
 * by hand, so the manager picks its scenario for the active scene. The test then focuses each
 * agent, simulates a press, reports the agent as processed, and checks where the pointer is and
 * which Animator components exist.
 */
using System.Collections;
using Brarorix.Concept.Common;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Menu.PrivacyPolicy;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Global.Tutorial.Test
{
    public class TutorialManagerTest : BaseLoadSceneForTest
    {
        protected override string SceneName => "TutorialManagerTestScene";

        [UnityTest]
        public IEnumerator Passes_Scenario()
        {
            // Has to run first, because it loads the scene and delivers the load event that
            // selects the scenario.
            yield return PrepareToTest();
            var tutorialManager = context.GetBean<ITutorialManager>();
            var testStuff = Object.FindObjectOfType<TutorialManagerTestStuff>();
            // These 0.1-second waits let the manager's and the view's deferred Invoke calls run
            // before the next call or assert.
            yield return new WaitForSeconds(0.1f);
            tutorialManager.TutorialAgentFocus(testStuff.Agents[0]);
            yield return new WaitForSeconds(0.1f);
            testStuff.Agents[0].GetComponent<ClickTutorialAgent>().OnPointerDown(null);
            Assert.That(testStuff.Pointer.transform.position, Is.EqualTo(testStuff.Agents[0].transform.position));
            // The Animator checks expect only the second agent to carry an Animator, and only
            // while it is the current step.
            Assert.That(testStuff.Agents[0].GetComponent<Animator>(), Is.Null);
            Assert.That(testStuff.Agents[1].GetComponent<Animator>(), Is.Null);

            testStuff.Agents[0].GetComponent<ClickTutorialAgent>().OnPointerUp(null);
            // The manager ignores reports from anything other than its current expected agent, so
            // the agent order here has to match the scenario's element order.
            tutorialManager.TutorialAgentProcessed(testStuff.Agents[0]);
            tutorialManager.TutorialAgentFocus(testStuff.Agents[1]);
            yield return new WaitForSeconds(0.1f);
            testStuff.Agents[1].GetComponent<ClickTutorialAgent>().OnPointerDown(null);
            Assert.That(testStuff.Pointer.transform.position, Is.EqualTo(testStuff.Agents[1].transform.position));
            Assert.That(testStuff.Agents[1].GetComponent<Animator>(), Is.Not.Null);

            testStuff.Agents[1].GetComponent<ClickTutorialAgent>().OnPointerUp(null);
            tutorialManager.TutorialAgentProcessed(testStuff.Agents[1]);
            tutorialManager.TutorialAgentFocus(testStuff.Agents[2]);
            yield return new WaitForSeconds(0.1f);
            testStuff.Agents[2].GetComponent<ClickTutorialAgent>().OnPointerDown(null);
            Assert.That(testStuff.Pointer.transform.position, Is.EqualTo(testStuff.Agents[2].transform.position));
            Assert.That(testStuff.Agents[1].GetComponent<Animator>(), Is.Null);
            Assert.That(testStuff.Agents[2].GetComponent<Animator>(), Is.Null);

            testStuff.Agents[2].GetComponent<ClickTutorialAgent>().OnPointerUp(null);
            tutorialManager.TutorialAgentProcessed(testStuff.Agents[2]);


            // After the last step, the pointer object is expected to be inactive in the hierarchy.
            Assert.That(testStuff.Pointer.gameObject.activeInHierarchy, Is.EqualTo(false));
        }

        private IEnumerator PrepareToTest()
        {
            var privacyPolicyView = TestUtils.Mock<IPrivacyPolicyView>();
            // Open invokes the callback it is given straight away, so the manager's tutorial start
            // runs without showing the dialog.
            privacyPolicyView.When(view => view.Open(Arg.Any<System.Action>())).Do(info => { ((System.Action) info[0]).Invoke(); });
            var loadSceneManager = TestUtils.Mock<ILoadSceneManager>();
            System.Action<SceneEvent> loadSceneEvent = null;
            // WhenForAnyArgs matches every AddListener call, so the type check on the first
            // argument keeps only the LoadSceneEvent handler and skips other event registrations.
            loadSceneManager.WhenForAnyArgs(manager => manager.AddListener(new LoadSceneEvent(), Arg.Any<System.Action<SceneEvent>>(), Arg.Any<EventContextType>())).Do(info =>
            {
                if (info[0] is LoadSceneEvent) loadSceneEvent = (System.Action<SceneEvent>) info[1];
            });
            yield return LoadScene();
            yield return new WaitForSeconds(0.1f);

            // Depends on the handler having been captured: if no LoadSceneEvent listener was
            // registered, loadSceneEvent is still null and this call throws.
            loadSceneEvent.Invoke(new LoadSceneEvent
            {
                Mode = LoadSceneMode.Single,
                Scene = SceneManager.GetActiveScene()
            });
        }
    }
}
