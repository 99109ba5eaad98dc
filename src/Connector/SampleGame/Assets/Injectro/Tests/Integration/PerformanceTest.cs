/*
 * An ignored timing test. It compares 1000 create-and-return cycles through the context with 1000
 * Instantiate and DestroyImmediate calls on the same prefab, and asserts that the context is
 * faster.
 */
using System.Collections;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;
using Object = UnityEngine.Object;

namespace Brarorix.Injectro.Test.Integration
{
    public class PerformanceTest : BaseLoadSceneForTest
    {
        protected override string SceneName => "InjectroTest";

        [UnityTest, Ignore("Performance should be increased")]
        public IEnumerator Compare_preformance_with_Instantiate()
        {
            yield return LoadScene();

            var testBean = context.GetBean<TestBean>((Core.IBean) null);
            var protoOne = context.CreatePrototype<IProtoOne>(testBean, null);
            var protoOneGameObject = context.GetOwnGameObject(protoOne);
            // The prefab is taken from a prototype created once before timing starts, so both
            // loops build the same object.
            var prefab = context.PrefabOf(protoOneGameObject);

            // Returned before the clock starts, so the first creation's setup is not part of the
            // measured loop.
            context.ReturnBean(protoOne);

            var startTime = Time.realtimeSinceStartup;
            var count = 1000f;
            for (int i = 0; i < count; i++)
            {
                protoOne = context.CreatePrototype<IProtoOne>(testBean, null);
                context.ReturnBean(protoOne);
            }

            // Per-cycle time is scaled by 100000. For example, 0.5 s over 1000 cycles gives 0.5 *
            // 100000 / 1000 = 50.000, meaning 50 * 10^-5 s per cycle.
            int tenPowMinusFive = 100000;
            var injectroTime = Time.realtimeSinceStartup - startTime;
            Debug.Log("Time per via Injector: " + $"{injectroTime * tenPowMinusFive / count:0.000} * 10^-5");

            startTime = Time.realtimeSinceStartup;
            for (int i = 0; i < count; i++)
            {
                var go = Object.Instantiate(prefab);
                Object.DestroyImmediate(go);
            }

            var instantiateTime = Time.realtimeSinceStartup - startTime;
            Debug.Log("Time per one via Instantiate: " + $"{instantiateTime * tenPowMinusFive / count:0.000} * 10^-5");
            
            // Fails when the context loop took as long as or longer than plain instantiation.
            Assert.That(injectroTime, Is.LessThan(instantiateTime));

            yield return null;
        }
    }
}
