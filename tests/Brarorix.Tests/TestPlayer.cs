using System;
using System.IO;
using Brarorix.Injectro.Core;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Brarorix.Tests
{
    /// <summary>A fresh headless player for each test, on a data folder of its own.</summary>
    public abstract class TestPlayer
    {
        protected string DataPath { get; private set; }

        [SetUp]
        public void StartFreshPlayer()
        {
            // A new folder for each test, so data saved in one test never reaches another.
            DataPath = Path.Combine(Path.GetTempPath(), "brarorix-tests", Guid.NewGuid().ToString("N"));
            EngineLoop.Reset(DataPath);
        }

        [TearDown]
        public void ForgetMocks()
        {
            // Mocks are cleared after every test, so none carries over to the next.
            Mocks.ClearMocks();
        }

        /// <summary>Registers a scene made by build, loads it alone and runs a frame.</summary>
        protected static void Load(string sceneName, Action build)
        {
            SceneManager.Register(sceneName, build);
            SceneManager.LoadScene(sceneName);
            EngineLoop.Frame();
        }

        protected static T Root<T>(string name = null) where T : Component
        {
            // Without a name, the object is named after the component's type.
            return new GameObject(name ?? typeof(T).Name, typeof(T)).GetComponent<T>();
        }
    }
}
