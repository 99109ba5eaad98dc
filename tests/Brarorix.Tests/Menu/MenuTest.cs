using System.Collections.Generic;
using Brarorix.Concept.Global.Preference;
using NUnit.Framework;
using UnityEngine;

namespace Brarorix.Tests.Menu
{
    /// <summary>The game started by a player who passed the tutorial: accepting the privacy policy loads the Menu.
    /// No exception may be logged on the way.</summary>
    public abstract class MenuTest : GameTest
    {
        private readonly List<string> exceptions = new List<string>();

        protected void StartInMenu()
        {
            Boot();
            // This is saved before the privacy accept, because that click is what loads the Menu.
            Bean<IPreferenceManager>().SaveValue("TutorialPassed", true);
            Do("click PrivacyPolicyView.AcceptButtonClicked");
            // The log is watched only from here on, so anything logged during the boot is not
            // counted.
            WatchLog();
        }

        /// <summary>Quits and starts the program again, which goes to the Menu at once.</summary>
        protected void RestartInMenu()
        {
            Restart();
            WatchLog();
        }

        private void WatchLog()
        {
            Application.logMessageReceived += (message, stackTrace, type) =>
            {
                // Errors fail the test as well as exceptions.
                if (type == LogType.Exception || type == LogType.Error)
                    exceptions.Add(message);
            };
        }

        protected static T Open<T>() where T : Object
        {
            // This finds an active object of the type, or null when there is none. Is.Null
            // therefore means the view is closed.
            return Object.FindObjectOfType<T>();
        }

        [TearDown]
        public void NothingFailed()
        {
            // This runs after every test, so a logged error fails it even when all its asserts
            // passed.
            Assert.That(exceptions, Is.Empty);
        }
    }
}
