using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Brarorix.Host
{
    /// <summary>
    /// Does the Unity player's part for Brarorix: registers the game's scenes, loads InitScene and runs the frame
    /// loop; each input line is the player's touch or look at the screen (see Commands).
    /// </summary>
    public static class GameHost
    {
        public const string FirstScene = "InitScene";

        public static bool HasQuit
        {
            get { return EngineLoop.HasQuit; }
        }

        /// <summary>A fresh player whose saved data lives in dataPath; InitScene is loaded and a second of frames runs.</summary>
        public static void Boot(string dataPath)
        {
            EngineLoop.Reset(dataPath);
            Scenes.RegisterAll();
            SceneManager.LoadScene(FirstScene);
            EngineLoop.Run(1f);
        }

        /// <summary>Runs one input line, then a second of frames; returns what the command printed.</summary>
        public static string Execute(string line)
        {
            string output = Commands.Execute(line);
            if (output.Length > 0)
                Console.WriteLine(output);
            if (!HasQuit)
                EngineLoop.Run(1f);
            return output;
        }

        public static void Quit()
        {
            Application.Quit();
        }

        public static int Main(string[] args)
        {
            int dataArgument = Array.IndexOf(args, "--data");
            string dataPath = dataArgument >= 0 && dataArgument + 1 < args.Length
                ? args[dataArgument + 1]
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Brarorix");
            Boot(dataPath);
            string line;
            while (!HasQuit && (line = Console.ReadLine()) != null)
                Execute(line);
            Quit();
            return 0;
        }
    }
}
