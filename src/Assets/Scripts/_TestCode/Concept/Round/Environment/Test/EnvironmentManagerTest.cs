/*
 * Play-mode test that loads an environment scene with mocked VFX and sound managers and
 * initializes the environment objects. After two frames it hits the first environment object with
 * a value of 1 and then 1000.
 */
using System.Collections;
using NSubstitute;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Common.VisualEffects;
using Brarorix.Concept.Global.Sound;
using Brarorix.Injectro.Test.Integration;
using NUnit.Framework;
using UnityEngine;
using static UnityEngine.Object;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Round.Environment.Test
{
    public class EnvironmentManagerTest : BaseLoadSceneForTest
    {
        protected override string SceneName => "EnvironmentManagerTestScene";

        private IEnvironmentManager environmentManager;
        private ISoundManager soundManager;
        private IVFXManager vfxManager;

        [UnityTest]
        public IEnumerator TransmitHitTest()
        {
            vfxManager = TestUtils.Mock<IVFXManager>();
            soundManager = TestUtils.Mock<ISoundManager>();

            string soundType = string.Empty;
            string vfxType = string.Empty;
            
            // Records the type of the last VFX parameters played.
            vfxManager.When(manager => manager.PlayEffect(Arg.Any<SimpleDirectedVFXParameters>())).Do(info => vfxType = info.Arg<SimpleDirectedVFXParameters>().Type);
            // Records the name of the last sound played, matching only calls whose third argument
            // is exactly 1f.
            soundManager.When(manager => manager.Play(Arg.Any<string>(), Arg.Any<Vector3>(), 1f)).Do(info => soundType = info.Arg<string>());
            
            yield return LoadScene();
            environmentManager = context.GetBean<EnvironmentManager>();
            environmentManager.InitEnvironmentObjects();
            yield return TestUtils.WaitForEndFrames(2);
            
            // Hits go to the first object in the scene's LocationContent list, so the test scene
            // needs at least one environment object.
            var content = FindObjectOfType<LocationContent>();
            environmentManager.TransmitHit(content.EnvironmentObjects[0], 1, Vector3.zero);

            var breakingObject = content.EnvironmentObjects[0] as BreakingEnvironmentObject;
            environmentManager.TransmitHit(content.EnvironmentObjects[0], 1000, Vector3.zero);

        }
    }
}
