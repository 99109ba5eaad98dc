/*
 * Declares a bean, also IPostResolved, that creates objects by name, undoes them all, and exposes
 * its calculator.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Injectro.Test.Integration.MocksAutoCreationTest
{
    public interface ITestMocksCreationInitiator : IBean, IPostResolved
    {
        void CreateObject(string name);
        void UndoAll();

        IMockCalculator Calculator { get; }
    }
}
