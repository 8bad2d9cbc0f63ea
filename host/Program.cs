using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// Does the engine's part: lays out the scenes the game loads by name, loads Boot, runs frames
    /// and turns typed commands, one a line, into input. End of input ends the program.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Start(Option(args, "--prefs"), Array.IndexOf(args, "--offline") >= 0, Option(args, "--server"), Array.IndexOf(args, "--development") >= 0);
            Console.WriteLine(Commands.Help);
            string line;
            while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (Console.IsInputRedirected)
                    Console.WriteLine("> " + line);
                Commands.Execute(line);
            }
            return 0;
        }

        private static string Option(string[] args, string name)
        {
            int at = Array.IndexOf(args, name);
            return at >= 0 && at + 1 < args.Length ? args[at + 1] : null;
        }

        /// <summary>
        /// A fresh start: the device's saved data from the file, if any, its network, the game
        /// server's accounts from their file, if any, a player's or a development build, then Boot.
        /// </summary>
        public static void Start(string prefsFile, bool offline = false, string serverFile = null, bool development = false)
        {
            EngineLoop.Reset();
            Debug.isDebugBuild = development;
            PlayerPrefs.UseFile(prefsFile);
            EngineLoop.SetOffline(offline);
            PlayFab.PlayFabServer.UseFile(serverFile);
            Scenes.Register();
            SceneManager.LoadScene("Boot");
        }
    }
}
