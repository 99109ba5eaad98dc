/*
 * Tests PoolManager on a fresh pool scene with a prefab holding a BoxCollider. Instances are
 * handed out active and unparented at the given position, and a returned one is stored inactive
 * and reused. A before-return event runs once, returning an already stored or unknown object is
 * refused, and a delayed return only takes effect after its time.
 */
using Brarorix.Concept.Common.Pool;
using NUnit.Framework;
using UnityEngine;

namespace Brarorix.Tests.Global
{
    public class PoolManagerTests : TestPlayer
    {
        private PoolManager pool;
        private GameObject prefab;

        /// <summary>
        /// A new pool and prefab are made before each test, so neither test sees the other's stored
        /// instances.
        /// </summary>
        [SetUp]
        public void MakePool()
        {
            Load("Pool", () => pool = Root<PoolManager>());
            prefab = GameObject.CreatePrefab("Shell", typeof(BoxCollider));
        }

        [Test]
        public void A_returned_instance_is_stored_inactive_and_handed_out_again()
        {
            GameObject first = pool.GetFromPool(prefab, new Vector3(1f, 2f, 3f), Quaternion.identity);
            GameObject second = pool.GetFromPool(prefab);
            Assert.That(first, Is.Not.SameAs(second));
            Assert.That(first.activeInHierarchy && first.transform.parent == null, Is.True);
            Assert.That(first.transform.position, Is.EqualTo(new Vector3(1f, 2f, 3f)));
            int returns = 0;
            pool.AddBeforeReturnEvent(first, returned => returns++);

            Assert.That(pool.ReturnToPool(first), Is.True);
            Assert.That(first.activeInHierarchy, Is.False);
            // The stored instance is handed out again instead of a new one being made.
            Assert.That(pool.GetFromPool(prefab), Is.SameAs(first));
            pool.ReturnToPool(first);
            // The event was added before the first of the two returns of the same object, and the
            // second return did not run it again.
            Assert.That(returns, Is.EqualTo(1), "a before-return event runs once");
            Assert.That(pool.ReturnToPool(first), Is.False, "already stored");
            Assert.That(pool.ReturnToPool(new GameObject("Stranger")), Is.False);
        }

        [Test]
        public void An_instance_returned_with_a_delay_stays_out_until_the_delay_ends()
        {
            GameObject shell = pool.GetFromPool(prefab);

            pool.ReturnToPoolWithDelay(shell, 1f);
            // The steps of 0.9 s and then 0.2 s fall on either side of the 1 s delay: the object
            // is still active at 0.9 s and inactive by 1.1 s.
            EngineLoop.Run(0.9f);
            Assert.That(shell.activeInHierarchy, Is.True);
            EngineLoop.Run(0.2f);

            Assert.That(shell.activeInHierarchy, Is.False);
        }
    }
}
