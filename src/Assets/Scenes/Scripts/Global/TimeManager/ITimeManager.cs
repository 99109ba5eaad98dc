/*
 * One bean method that returns the current time as a DateTime.
 */
using Brarorix.Injectro.Core;
using System;

namespace Brarorix.Concept.Global.TimeManager
{
    public interface ITimeManager : IBean
    {
        DateTime GetCurrentDateTime();
    }
}
