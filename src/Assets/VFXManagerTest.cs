/*
 * Play-mode tests that load VFXManagerTestScene and drive its EffectsHandyTest, counting the
 * pseudo tag components to see effect instances appear, move and disappear. Each test loads the
 * scene first through BaseLoadSceneForTest and reads its results after yielding frames or waiting
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.TestTools;
using NUnit.Framework;
using Brarorix.Injectro.Test.Integration;

namespace Brarorix.Concept.Common.VisualEffects.Test
{
    public class VFXManagerTest : BaseLoadSceneForTest
    {
        private EffectsHandyTest handyTest;
        private GunFirePseudoTag[] gunFires;
        private TracerPseudoTag[] tracers;
        private UIEffectPseudoTag[] uiEffects;

        protected override string SceneName
        {
            get { return "VFXManagerTestScene"; }
        }

        [UnityTest]
        public IEnumerator Effects_creation_and_destraction()
        {
            yield return LoadScene();
            handyTest = GameObject.FindObjectOfType<EffectsHandyTest>();

            gunFires = GameObject.FindObjectsOfType<GunFirePseudoTag>();
            tracers = GameObject.FindObjectsOfType<TracerPseudoTag>();

            Assert.That(gunFires.Length, Is.EqualTo(0));
            Assert.That(tracers.Length, Is.EqualTo(0));

            handyTest.MakeAShot();

            gunFires = GameObject.FindObjectsOfType<GunFirePseudoTag>();
            tracers = GameObject.FindObjectsOfType<TracerPseudoTag>();

            // One shot is expected to make two parented fire instances and one tracer object.
            Assert.That(gunFires.Length, Is.EqualTo(2));
            Assert.That(tracers.Length, Is.EqualTo(1));

            for (int i = 0; i < 2; i++)
            {
                Assert.That(gunFires[i].gameObject.transform.parent, Is.Not.Null);
            }

            // The fire instances hang under the muzzles, while the tracer stays at the scene root.
            Assert.That(tracers[0].gameObject.transform.parent, Is.Null);

            handyTest.PlayFire();

            // The test expects the tracer to be gone after three seconds and PlayFire to reuse the
            // two fire instances rather than add more.
            yield return new WaitForSeconds(3.0f);

            gunFires = GameObject.FindObjectsOfType<GunFirePseudoTag>();
            tracers = GameObject.FindObjectsOfType<TracerPseudoTag>();

            Assert.That(gunFires.Length, Is.EqualTo(2));
            Assert.That(tracers.Length, Is.EqualTo(0));

            for (int i = 0; i < 2; i++)
            {
                // Each fire's ParticleSystem sits on the tagged object or one of its children and
                // must be playing.
                Assert.That(gunFires[i].GetComponentInChildren<ParticleSystem>().isPlaying, Is.True);
            }

            handyTest.StopFire();

            yield return new WaitForSeconds(0.1f);

            for (int i = 0; i < 2; i++)
            {
                Assert.That(gunFires[i].GetComponentInChildren<ParticleSystem>().isPlaying, Is.False);
            }

            yield return null;
        }

        [UnityTest]
        public IEnumerator UI_Effects_creation_and_destraction()
        {
            yield return LoadScene();
            yield return new WaitForSeconds(0.1f);
          

            handyTest = GameObject.FindObjectOfType<EffectsHandyTest>();

            uiEffects = GameObject.FindObjectsOfType<UIEffectPseudoTag>();
            Assert.That(uiEffects.Length, Is.EqualTo(0));

            handyTest.PlayUIEffect();

            uiEffects = GameObject.FindObjectsOfType<UIEffectPseudoTag>();
            Assert.That(uiEffects.Length, Is.EqualTo(1));
            Assert.That(uiEffects[0].GetComponentInChildren<ParticleSystem>().isPlaying, Is.True);

            // The array is not refreshed, so this difference is non-zero only if the second play
            // moves the same instance rather than creating another.
            Vector3 effectpos = uiEffects[0].gameObject.transform.position;
            handyTest.PlayUIEffect();
            effectpos -= uiEffects[0].gameObject.transform.position;
            Assert.That(effectpos, Is.Not.EqualTo(Vector3.zero));

            handyTest.StopUIEffect();

            // After StopUIEffect the test allows 1.1 seconds for the UI effect instance to be
            // removed.
            yield return new WaitForSeconds(1.1f);

            uiEffects = GameObject.FindObjectsOfType<UIEffectPseudoTag>();
            Assert.That(uiEffects.Length, Is.EqualTo(0));

            yield return null;
        }
    }
}
