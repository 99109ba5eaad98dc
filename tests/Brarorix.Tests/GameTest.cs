using Brarorix.Host;
using Brarorix.Injectro.Core;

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

        protected static T Bean<T>() where T : IBean
        {
            return SceneContext.Instance.GetBean<T>((IBean)null);
        }
    }
}
