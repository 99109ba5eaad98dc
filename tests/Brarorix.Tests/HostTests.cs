/*
 * Runs the host's entry point on a scripted standard input and checks the engine state it leaves
 * behind. The single wait command, followed by the end of input, makes the host quit with exit
 * code 0. At that point the frame count covers four seconds and the first scene is still active.
 * The global context also exists.
 */
using System;
using System.IO;
using Brarorix.Host;
using Brarorix.Injectro.Core;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Brarorix.Tests
{
    public class HostTests : TestPlayer
    {
        [Test]
        public void The_host_loads_InitScene_runs_frames_and_quits_when_its_input_ends()
        {
            TextReader input = Console.In;
            // The input holds one command followed by end of input, and the end of input is what
            // makes the host quit.
            Console.SetIn(new StringReader("wait 2\n"));
            try
            {
                Assert.That(GameHost.Main(new[] { "--data", DataPath }), Is.EqualTo(0));
            }
            finally
            {
                // The real standard input is restored even if Main throws, so later tests read the
                // normal stream.
                Console.SetIn(input);
            }

            Assert.That(GameHost.HasQuit, Is.True);
            Assert.That(Time.frameCount, Is.EqualTo(4 / EngineLoop.FrameTime), "a second at the start, two of waiting, one after the command");
            Assert.That(SceneManager.GetActiveScene().name, Is.EqualTo(GameHost.FirstScene));
            // UnityEngine.Object converts to true only while the object exists and has not been
            // destroyed.
            Assert.That((bool)GlobalContext.Instance, Is.True);
        }
    }
}
