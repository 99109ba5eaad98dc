// Stand-in for UnityEngine.Application (the Unity engine is not on these machines): the data folder that the host
// or a test names, the log event, whether a scene is in the build, and Quit, which the host's loop obeys.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static string persistentDataPath { get; private set; } = Path.GetTempPath();

        public static SystemLanguage systemLanguage { get; } = SystemLanguage.English;

        internal static bool QuitRequested { get; private set; }

        /// <summary>Whether the scene is in the build, that is, registered by the host.</summary>
        public static bool CanStreamedLevelBeLoaded(string levelName)
        {
            return SceneManagement.SceneManager.IsRegistered(levelName);
        }

        public static void Quit()
        {
            if (QuitRequested)
                return;
            QuitRequested = true;
            EngineLoop.Quit();
            PlayerPrefs.Save();
        }

        internal static void OnLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        internal static void Reset(string dataPath)
        {
            Directory.CreateDirectory(dataPath);
            persistentDataPath = dataPath;
            QuitRequested = false;
            logMessageReceived = null;
        }
    }

    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        Russian = 30
    }
}
