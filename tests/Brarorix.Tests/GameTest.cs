using Brarorix.Concept.Round.GameUI;
using Brarorix.Host;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Tests
{
    /// <summary>The game started as the host starts it, driven by the player's input lines.</summary>
    public abstract class GameTest : TestPlayer
    {
        protected void Boot()
        {
            GameHost.Boot(DataPath);
        }

        /// <summary>Quits (saving the preferences) and starts the program again on the same data.</summary>
        protected void Restart()
        {
            GameHost.Quit();
            GameHost.Boot(DataPath);
        }

        /// <summary>A click, show or wait line, then a second of frames; what it printed.</summary>
        protected static string Do(string line)
        {
            return GameHost.Execute(line);
        }

        /// <summary>
        /// The frames until a round opens its game view: the game reads and builds the location's path map on its
        /// worker thread, and the round starts in the frames after that.
        /// </summary>
        protected static void WaitForTheGameView()
        {
            // Capped at 500 frames, so a round that never opens ends the loop and the test's next
            // assertions fail instead of hanging.
            for (int frame = 0; frame < 500 && Object.FindObjectOfType<GameView>() == null; frame++)
                EngineLoop.Frame();
        }

        protected static T Bean<T>() where T : IBean
        {
            // The cast to IBean picks that overload of GetBean for a null argument.
            return SceneContext.Instance.GetBean<T>((IBean)null);
        }
    }
}
