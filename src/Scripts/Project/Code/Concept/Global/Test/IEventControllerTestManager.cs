/*
 * Test event controller for TestEvent with a RaiseEvents trigger.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Common.Test
{
    
    public interface IEventControllerTestManager : IBean, 
        IEventController<TestEvent>
    {
        void RaiseEvents();
    }
}
