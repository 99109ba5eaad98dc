/*
 * Call StartRecord first; StopRecord returns the recorded frame times as floats.
 */
using System.Collections.Generic;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.Preference.Test
{
    public interface IFrameTimeRecorder: IBean
    {
        void StartRecord();
        List<float> StopRecord();
    }
}
