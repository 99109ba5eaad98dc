/*
 * Play-mode tests that load a scene with the analytics manager and the dummy adapter, then check
 * the dummy's log after immediate and reliable sends. Each test clears the static log after
 * loading, so only its own sends are counted.
 */
using System.Collections;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Global.Analytics.Test
{
    public class AnalyticsTest : Injectro.Test.Integration.BaseLoadSceneForTest
    {
        /// <summary>
        /// Scene opened by LoadScene at the start of each test body.
        /// </summary>
        protected override string SceneName
        {
            get { return "AnalyticsTestScene"; }
        }

        
        [UnityTest]
        
        public IEnumerator Dummy_unreliable_analytics_works()
        {
            yield return LoadScene();

            IAnalyticsManager manager = context.GetBean<AnalyticsManager>();
            // Reset comes after scene loading, because the dummy's Init also replaces the list
            // during load.
            DummyAnalyticsAdapter.Reset();
            manager.SendEvent(AnalyticsEventType.Played10Seconds);
            Assert.That(DummyAnalyticsAdapter.LogList.Count, Is.EqualTo(1));
            // The expected text is the event name, the value name and the value configured in the
            // scene.
            Assert.That(DummyAnalyticsAdapter.LogList.Contains("DummyAnalyticsAdapter: gm, Played, 10sec"));
        }

        [UnityTest]
        
        public IEnumerator Dummy_unreliable_analytics_with_value()
        {
            yield return LoadScene();

            IAnalyticsManager manager = context.GetBean<AnalyticsManager>();
            DummyAnalyticsAdapter.Reset();
            manager.SendEvent(AnalyticsEventType.Played10Seconds, "xxx");
            Assert.That(DummyAnalyticsAdapter.LogList.Count, Is.EqualTo(1));
            // The argument is appended directly after the configured value, with no separator.
            Assert.That(DummyAnalyticsAdapter.LogList.Contains("DummyAnalyticsAdapter: gm, Played, 10secxxx"));
        }

        [UnityTest]
        
        public IEnumerator Dummy_reliable_analytics_works()
        {
            yield return LoadScene();

            IAnalyticsManager manager = context.GetBean<AnalyticsManager>();
            DummyAnalyticsAdapter.Reset();
            manager.SendEventReliable(AnalyticsEventType.Played10Seconds);
            // Waits long enough for the immediate send plus three resends to reach the dummy.
            yield return new WaitForSeconds(1.2f);
            Assert.That(DummyAnalyticsAdapter.LogList.Count, Is.EqualTo(4));
            Assert.That(DummyAnalyticsAdapter.LogList[0], Is.EqualTo("DummyAnalyticsAdapter: gm, Played, 10sec"));
            Assert.That(DummyAnalyticsAdapter.LogList[1], Is.EqualTo("DummyAnalyticsAdapter: gm, Played, 10sec"));
            Assert.That(DummyAnalyticsAdapter.LogList[2], Is.EqualTo("DummyAnalyticsAdapter: gm, Played, 10sec"));
            Assert.That(DummyAnalyticsAdapter.LogList[3], Is.EqualTo("DummyAnalyticsAdapter: gm, Played, 10sec"));
        }

        [UnityTest]
        
        public IEnumerator Dummy_reliable_analytics_with_values()
        {
            yield return LoadScene();

            IAnalyticsManager manager = context.GetBean<AnalyticsManager>();
            DummyAnalyticsAdapter.Reset();
            manager.SendEventReliable(AnalyticsEventType.Played10Seconds, "xxx");
            yield return new WaitForSeconds(0.3f);
            manager.SendEventReliable(AnalyticsEventType.Played10Seconds, "yyy");
            // The two values are separate pending entries, each sent once immediately and three
            // more times, giving eight entries.
            yield return new WaitForSeconds(2);
            Assert.That(DummyAnalyticsAdapter.LogList.Count, Is.EqualTo(8));
            Assert.That(DummyAnalyticsAdapter.LogList.Contains("DummyAnalyticsAdapter: gm, Played, 10secyyy"));
            Assert.That(DummyAnalyticsAdapter.LogList.Contains("DummyAnalyticsAdapter: gm, Played, 10secxxx"));
        }
    }
}
