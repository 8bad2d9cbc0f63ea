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
            int prefs = Array.IndexOf(args, "--prefs");
            Start(prefs >= 0 && prefs + 1 < args.Length ? args[prefs + 1] : null);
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

        /// <summary>A fresh start: the device's saved data from the file, if any, then Boot.</summary>
        public static void Start(string prefsFile)
        {
            EngineLoop.Reset();
            PlayerPrefs.UseFile(prefsFile);
            Scenes.Register();
            SceneManager.LoadScene("Boot");
        }
    }
}
