using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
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
        public const string Help = "commands: wait SECONDS | click OBJECT METHOD [ARG] | type OBJECT TEXT | tap [X Y] | press X Y | release | back | background | foreground | show";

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
                    Click(words[1], words[2], words.Length > 3 ? words[3] : null);
                    break;
                case "type":
                    InputField field = Find(words[1])?.GetComponent<InputField>();
                    if (field == null)
                        Console.WriteLine("No input field '" + words[1] + "'");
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

        /// <summary>What a button's OnClick does: calls the public method on the object or one of its components.</summary>
        private static void Click(string objectName, string methodName, string argument)
        {
            GameObject go = Find(objectName);
            if (go == null)
            {
                Console.WriteLine("No object '" + objectName + "'");
                return;
            }
            foreach (object target in new object[] { go }.Concat(go.GetComponents<Component>()))
            {
                MethodInfo method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (argument == null ? 0 : 1));
                if (method == null)
                    continue;
                object[] args = argument == null ? null : new[] { Convert.ChangeType(argument, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
                try
                {
                    method.Invoke(target, args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogError(e.InnerException.GetType().Name + " in " + methodName + ": " + e.InnerException.Message);
                }
                return;
            }
            Console.WriteLine("'" + objectName + "' has no method '" + methodName + "'");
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
            foreach (GameObject go in SceneObjects().Where(go => go.activeInHierarchy))
            {
                foreach (Component c in go.GetComponents<Component>())
                {
                    string shown = c is Text text && text.text.Length > 0 ? "\"" + text.text + "\""
                        : c is InputField input ? "input \"" + input.text + "\""
                        : c is ProgressBarPro bar ? "bar " + bar.Value.ToString("0.00", CultureInfo.InvariantCulture)
                        : c is Image image ? "image fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture)
                        : null;
                    if (shown != null)
                        Console.WriteLine("  " + go.name + ": " + shown);
                }
            }
        }
    }
}
