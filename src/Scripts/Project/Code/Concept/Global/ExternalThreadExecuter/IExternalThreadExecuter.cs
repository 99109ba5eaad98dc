/*
 * Runs actions that receive an ExternalThreadExecuter.ExecuteInfo, in Scene context unless told
 * otherwise. StopAll is the bulk stop.
 */
using Brarorix.Concept.Common;
using Brarorix.Injectro.Core;
using System;

namespace Brarorix.Concept.Global.ExternalThreadExecuter
{
    public interface IExternalThreadExecuter: IBean
    {
        void Run(Action<ExternalThreadExecuter.ExecuteInfo> runnable, EventContextType contextType = EventContextType.Scene);
        void StopAll();
    }
}
