/*
 * Runs a plain Action, in Scene context by default, unlike the external executor's ExecuteInfo
 * actions.
 */
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.ExternalThreadExecuter;
using Brarorix.Injectro.Core;
using System;

namespace Brarorix.Concept.Global.MainThread
{
    public interface IMainThreadExecutor: IBean
    {
        void Run(Action runnable, EventContextType contextType = EventContextType.Scene);
    }
}
