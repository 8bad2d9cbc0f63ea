using System;
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZenveZa;
using QuickPlayer = ZenveZa.QuickAccess.Player;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>The game started on the host, as a player starts it, with what it prints kept.</summary>
    public sealed class Game : IDisposable
    {
        private readonly StringWriter output = new StringWriter();
        private readonly TextWriter console = Console.Out;

        public Game(params (string key, int value)[] saved) : this(false, saved)
        {
        }

        /// <summary>Offline, the device has no network: no ads, no game server.</summary>
        public Game(bool offline, params (string key, int value)[] saved)
        {
            Console.SetOut(output);
            Program.Start(null, offline);
            foreach (var (key, value) in saved)
                PlayerPrefs.SetInt(key, value);
            Wait(1f);
        }

        public string Output { get { return output.ToString(); } }
        public static string Scene { get { return SceneManager.GetActiveScene().name; } }
        public static GameState State { get { return UnityEngine.Object.FindObjectOfType<GalaxyGameManager>().CurrentGameState.Value; } }

        public void Do(params string[] commands)
        {
            foreach (string command in commands)
                Commands.Execute(command);
        }

        public void Wait(float seconds)
        {
            EngineLoop.Run(seconds);
        }

        public static GameObject Object(string name) { return Commands.Find(name); }
        public static T Get<T>(string name) { return Object(name).GetComponent<T>(); }
        public static string Text(string name) { return Get<Text>(name).text; }
        public static bool Shown(string name) { return Object(name).activeInHierarchy; }
        public static float Bar(string name) { return Get<ProgressBarPro>(name).Value; }

        /// <summary>From Home through the map into the story level, until the battle has begun.</summary>
        public void Story()
        {
            Do("click ButtonStory", "wait 1", "click ButtonLevel1", "wait 1.2");
        }

        public void Endless()
        {
            Do("click ButtonEndless", "wait 1.7");
        }

        /// <summary>
        /// The player's ship is put onto the next alive enemy (its path or tween keeps moving it) for
        /// two frames, and back. The guns then stop shooting (what the enemy drops may restart them),
        /// so that enemies stay alive for the next ram.
        /// </summary>
        public void Ram()
        {
            for (int i = 0; i < 300 && LevelManager.aliveEnemy.Count == 0; i++)
                EngineLoop.Step();
            Vector3 at = QuickPlayer.transform.position;
            QuickPlayer.transform.position = LevelManager.aliveEnemy[0].transform.position;
            EngineLoop.Step(2);
            QuickPlayer.transform.position = at;
            HoldFire();
        }

        public static void HoldFire()
        {
            foreach (string gun in new[] { "Gun1", "Gun2", "WingmanGun" })
                Get<UbhShotCtrl>(gun).StopShotRoutine();
        }

        /// <summary>Big bombs (the game must start with a stock) clear each turn as it comes, until the level is won.</summary>
        public void ClearLevel()
        {
            for (int i = 0; i < 60 && State == GameState.Battle; i++)
            {
                Wait(0.6f);
                if (LevelManager.aliveEnemy.Count > 0)
                    Do("click ButtonBigBomb");
            }
        }

        public void Dispose()
        {
            Console.SetOut(console);
        }
    }
}
