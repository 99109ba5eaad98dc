/*
 * Helpers for tests. Mock makes an NSubstitute substitute and registers it in Mocks so a context
 * resolves it. WaitForEndFrames yields the given number of end-of-frame waits.
 */
using System.Collections;
using Brarorix.Injectro.Core;
using NSubstitute;
using UnityEngine;

namespace Brarorix.Concept.Common.TestHelpers
{
    public static class TestUtils
    {
        public static T Mock<T>() where T : class, IBean
        {
            T mock = Substitute.For<T>();
            Mocks.Add(mock);
            return mock;
        }

        public static IEnumerator WaitForEndFrames(int count)
        {
            // A count of 0 or less ends at once.
            for (int i = 0; i < count; i++)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
