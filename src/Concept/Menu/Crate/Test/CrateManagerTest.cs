/*
 * Integration test of crate opening against the crate test scene, with preferences and goods
 * mocked through the scene context. It pins the stored opening count to check which pool a single
 * opening draws from. It then simulates a rising count over ten openings, repeated a hundred
 * times, to check that the top reward never arrives before the fifth opening.
 */
using System.Collections;
using System.Collections.Generic;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Goods.Test;
using static Brarorix.Concept.Global.KeysContainer;
using Brarorix.Concept.Global.Preference;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NUnit.Framework;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Menu.Crate.Test
{
    public class CrateManagerTest : BaseLoadSceneForTest
    {
        protected override string SceneName { get { return "CrateManagerTestScene"; } }

        [UnityTest]
        public IEnumerator Crate_Give_Reward()
        {
            yield return LoadScene();
            ICrateManager crateManager = context.GetBean<ICrateManager>();

            IPreferenceManager preferenceManager = context.GetBean<IPreferenceManager>();

            IGoodsManagerForMock goodsManager = context.GetBean<IGoodsManagerForMock>();
            // A count of 0 must give the simple reward of 1 money under this scene's curve.
            preferenceManager.LoadValue<int>(CratesKeys[GoodsType.BronzeCrate], Arg.Any<int>()).Returns(0);
            crateManager.OpenCrate(GoodsType.BronzeCrate);

            goodsManager.Received().GiveUniversalReward(GoodsType.Money, 1);

            preferenceManager.LoadValue<int>(CratesKeys[GoodsType.BronzeCrate], Arg.Any<int>()).Returns(10);
            crateManager.OpenCrate(GoodsType.BronzeCrate);

            goodsManager.Received().GiveUniversalReward(GoodsType.Crystalls, 1);

            for (int testCaseNumber = 0; testCaseNumber < 100; testCaseNumber++)
            {
                goodsManager.ClearReceivedCalls();
                int openCount = 0;

                // Each load returns the next count, 1 through 10, so the values the manager saves
                // have no effect.
                preferenceManager.LoadValue<int>(CratesKeys[GoodsType.BronzeCrate], Arg.Any<int>()).Returns( x =>  ++openCount );

                int gettedTopRewardStep = -1;
                // Records the count at the first crystal reward; it stays -1 if none arrives,
                // which also fails the assertion.
                goodsManager.When(manager => manager.GiveUniversalReward(GoodsType.Crystalls, 1))
                            .Do(info =>
                            {
                                if(gettedTopRewardStep == -1)
                                    gettedTopRewardStep = openCount;
                            });

                for (int i = 0; i < 10; i++)
                {
                    crateManager.OpenCrate(GoodsType.BronzeCrate);
                }

                // Ten openings must give exactly ten rewards, one per crate in this scene.
                goodsManager.Received(10).GiveUniversalReward(Arg.Any<GoodsType>(), Arg.Any<int>());
                Assert.That(gettedTopRewardStep, Is.GreaterThanOrEqualTo(5));
            }
        }
    }

}
