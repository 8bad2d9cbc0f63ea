using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZenveZa;

namespace Host
{
    /// <summary>
    /// The typed commands: frames, button clicks, text, the pointer, the back key and the app going to
    /// the background, and the screen printed in words.
    /// </summary>
    public static class Commands
    {
        public const string Help = "commands: wait SECONDS | click BUTTON | type INPUT TEXT | tap [X Y] | press X Y | release | back | background | foreground | show";

        public static void Execute(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                return;
            try
            {
                Run(words, line.Trim());
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("Can't read '" + line.Trim() + "'. " + Help);
            }
        }

        private static void Run(string[] words, string line)
        {
            switch (words[0])
            {
                case "wait":
                    EngineLoop.Run(Number(words[1]));
                    break;
                case "click":
                    Click(words[1]);
                    break;
                case "type":
                    InputField field = OnScreen<InputField>(words[1]);
                    if (field == null)
                        Console.WriteLine("No input field '" + words[1] + "' on screen");
                    else
                        field.text = line.Substring(line.IndexOf(words[1], 4, StringComparison.Ordinal) + words[1].Length).Trim();
                    break;
                case "tap":
                    Vector3 at = words.Length > 2 ? new Vector3(Number(words[1]), Number(words[2])) : Input.mousePosition;
                    EngineLoop.Press(at.x, at.y);
                    EngineLoop.Step();
                    EngineLoop.Release();
                    EngineLoop.Step();
                    break;
                case "press":
                    EngineLoop.Press(Number(words[1]), Number(words[2]));
                    break;
                case "release":
                    EngineLoop.Release();
                    break;
                case "back":
                    EngineLoop.PressBack();
                    EngineLoop.Step();
                    break;
                case "background":
                case "foreground":
                    EngineLoop.SendApplicationPause(words[0] == "background");
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("Unknown command '" + words[0] + "'. " + Help);
                    break;
            }
        }

        private static float Number(string word)
        {
            return float.Parse(word, CultureInfo.InvariantCulture);
        }

        /// <summary>A tap on a button on screen: runs its onClick as the scene wired it.</summary>
        private static void Click(string name)
        {
            Button button = OnScreen<Button>(name);
            if (button == null)
            {
                Console.WriteLine("No button '" + name + "' on screen");
                return;
            }
            try
            {
                button.onClick.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogError(e.GetType().Name + " in " + name + ": " + e.Message);
            }
        }

        private static T OnScreen<T>(string name) where T : Component
        {
            return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);
        }

        /// <summary>An object of the scene by name, active ones first; prefabs are not in the scene.</summary>
        public static GameObject Find(string name)
        {
            GameObject[] all = SceneObjects().Where(go => go.name == name).ToArray();
            return all.FirstOrDefault(go => go.activeInHierarchy) ?? all.FirstOrDefault();
        }

        private static GameObject[] SceneObjects()
        {
            return EngineLoop.SceneObjects();
        }

        private static void Show()
        {
            GalaxyGameManager manager = UnityEngine.Object.FindObjectOfType<GalaxyGameManager>();
            string state = manager != null ? " | battle " + manager.CurrentGameState.Value : string.Empty;
            Console.WriteLine("scene " + SceneManager.GetActiveScene().name + state);
            if (manager != null)
                ShowBattle();
            foreach (GameObject go in SceneObjects().Where(go => go.activeInHierarchy))
            {
                foreach (Component c in go.GetComponents<Component>())
                {
                    string shown = c is Button ? "button"
                        : c is Text text && text.text.Length > 0 ? "\"" + text.text + "\""
                        : c is InputField input ? "input \"" + input.text + "\""
                        : c is ProgressBarPro bar ? "bar " + bar.Value.ToString("0.00", CultureInfo.InvariantCulture)
                        : c is Image image ? "image fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture)
                        : null;
                    if (shown != null)
                        Console.WriteLine("  " + go.name + ": " + shown);
                }
            }
        }

        /// <summary>What flies on the battlefield, in world units.</summary>
        private static void ShowBattle()
        {
            foreach (GalaxyPlayerState ship in UnityEngine.Object.FindObjectsOfType<GalaxyPlayerState>())
                Console.WriteLine("  ship " + ship.name + " at " + At(ship));
            foreach (GalaxyWingMan wingman in UnityEngine.Object.FindObjectsOfType<GalaxyWingMan>())
                Console.WriteLine("  wingman " + wingman.name + " at " + At(wingman));
            foreach (BaseEnemy enemy in LevelManager.aliveEnemy)
                Console.WriteLine("  enemy " + enemy.name + " at " + At(enemy) + " hp " + enemy.currentHP);
            foreach (SgkItem item in UnityEngine.Object.FindObjectsOfType<SgkItem>())
                Console.WriteLine("  item " + item.itemName + " at " + At(item));
            SgkBullet[] bullets = UnityEngine.Object.FindObjectsOfType<SgkBullet>();
            Console.WriteLine("  bullets in flight: player " + bullets.Count(b => b.tag == "PlayerBullet") + ", enemy " + bullets.Count(b => b.tag == "EnemyBullet"));
        }

        private static string At(Component c)
        {
            Vector3 p = c.transform.position;
            return "(" + p.x.ToString("0.0", CultureInfo.InvariantCulture) + ", " + p.y.ToString("0.0", CultureInfo.InvariantCulture) + ")";
        }
    }
}
