/*
 * Play-mode tests for the pick-up manager in a dedicated scene. StartTets mocks the area check to
 * accept every position and replaces pooling with plain instantiate and destroy, so the objects
 * found in the scene are exactly the live pick-ups. The tests check that single and batch drops
 * land near the drop point and disappear after expiry, and that collecting money reaches
 * MoneyCollected.
 */
using System.Collections;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Round.AvaliableArea;
using Brarorix.Concept.Round.GameStatus;
using Brarorix.Concept.Round.Scenario;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Round.PickUp.Test
{
    public class PickUpManagerTest : BaseLoadSceneForTest
    {
        private PickUpTestContent testContent;

        protected override string SceneName => "PickUpManagerTestScene";

        [UnityTest]
        public IEnumerator Drop_PickUp_Test()
        {
            yield return StartTets();

            IPickUpManager pickUpManager = context.GetBean<IPickUpManager>();

            pickUpManager.DropPickUp(PickUpType.MoneySmall, testContent.DropPoint.position);

            // The wait lets the drop animation run before the position check.
            yield return new WaitForSeconds(0.5f);

            BasePickUpObject pickUpObject = Object.FindObjectOfType<BasePickUpObject>();

            Assert.IsNotNull(pickUpObject);

            Assert.GreaterOrEqual(30f, // dispresion 
                Vector3.Distance(pickUpObject.transform.position, testContent.DropPoint.position));

            // Expiry happens on the slow pass, so this wait has to cover the auto-destroy delay
            // and the slow pass interval. The mocked ReturnToPool then destroys the object.
            yield return new WaitForSeconds(3f); // + animate delay

            pickUpObject = Object.FindObjectOfType<BasePickUpObject>();
            Assert.IsNull(pickUpObject);
        }

        [UnityTest]
        public IEnumerator Drop_Many_PickUp_Test()
        {
            yield return StartTets();

            IPickUpManager pickUpManager = context.GetBean<IPickUpManager>();

            pickUpManager.DropPickUp(
                new[] {PickUpType.MoneySmall, PickUpType.MoneySmall, PickUpType.MoneySmall},
                testContent.DropPoint.position);

            // The first type drops at once and the next two follow at most 0.3 s apart each, so
            // all three are out within 0.6 s.
            yield return new WaitForSeconds(1f);

            BasePickUpObject[] basePickUpObjects = Object.FindObjectsOfType<BasePickUpObject>();

            // Relies on the mocked pool instantiating a fresh object for every request.
            Assert.AreEqual(basePickUpObjects.Length, 3);

            foreach (BasePickUpObject basePickUpObject in basePickUpObjects)
            {
                Assert.GreaterOrEqual(30f, // dispresion 
                    Vector3.Distance(basePickUpObject.transform.position, testContent.DropPoint.position));
            }

            yield return new WaitForSeconds(3f); // + animate delay     

            basePickUpObjects = Object.FindObjectsOfType<BasePickUpObject>();
            Assert.AreEqual(basePickUpObjects.Length, 0);
        }

        [UnityTest]
        public IEnumerator Player_Collect_Money_PickUp_Test()
        {
            IGameStatusManager gameStatusManager = TestUtils.Mock<IGameStatusManager>();

            IScenarioManager scenarioManager = TestUtils.Mock<IScenarioManager>();

            yield return StartTets();

            IPickUpManager pickUpManager = context.GetBean<IPickUpManager>();

            int money = 0;

            // A real events processor is returned, so the manager's MoneyCollected call must pass
            // through it to the mocked status manager, the only place where money grows.
            IGameplayEvents events = new GameplayEventsProcessor(context);
            scenarioManager.GetEventsProcessor().Returns(events);

            gameStatusManager.When(manager => manager.MoneyCollected(Arg.Any<int>())).Do(info =>
            {
                money += (int) info[0];
            });

            pickUpManager.DropPickUp(PickUpType.MoneySmall, testContent.DropPoint.position);

            yield return new WaitForSeconds(0.5f);

            BasePickUpObject pickUpObject = Object.FindObjectOfType<BasePickUpObject>();

            Assert.IsNotNull(pickUpObject);

            // Called directly rather than through the sensor, so no physics contact is needed.
            pickUpManager.PlayerCollectPickUp(pickUpObject);

            // Assumes the small money pick-up is worth at least 1.
            Assert.GreaterOrEqual(money, 1);
        }

        private IEnumerator StartTets()
        {
            IAvaliableAreaManager avaliableAreaManager = TestUtils.Mock<IAvaliableAreaManager>();

            IPoolManager poolManager = TestUtils.Mock<IPoolManager>();

            yield return LoadScene();

            testContent = Object.FindObjectOfType<PickUpTestContent>();

            // Returning true for every position means no drop is rejected by the area check.
            avaliableAreaManager.IsInArea(Arg.Any<Vector3>()).Returns(info => true);

            // Ignores the requested prefab and instantiates the test object, so every drop is the
            // small money object. ReturnToPool destroys it, which the null checks after expiry
            // depend on.
            poolManager.GetFromPool(Arg.Any<BasePickUpObject>())
                .Returns(ret => Object.Instantiate(testContent.SmollMoneyPickUpObject));

            poolManager.When(manager => manager.ReturnToPool(Arg.Any<BasePickUpObject>()))
                .Do(ret =>
                {
                    Object.Destroy(((BasePickUpObject) ret[0]).gameObject);
                });
        }
    }
}
