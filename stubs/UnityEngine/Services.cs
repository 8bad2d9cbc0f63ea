// Stand-in for Unity's static services: time, logging, application, device, input, saved
// preferences and scene loading.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        private static double scaled, real;

        public static float timeScale = 1f;
        public static float time { get { return (float)scaled; } }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get { return (float)real; } }

        internal static void Advance(float frame)
        {
            deltaTime = frame * timeScale;
            real += frame;
            scaled += deltaTime;
        }

        internal static void Reset()
        {
            scaled = real = 0;
            deltaTime = 0f;
            timeScale = 1f;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        /// <summary>A development build: set by the host's --development.</summary>
        public static bool isDebugBuild { get; set; }
    }

    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate = -1;

        public static void OpenURL(string url)
        {
            // Only prints the address, whereas Unity hands it to the system to open.
            Console.WriteLine("[url] open " + url);
        }

        public static void Quit()
        {
            // Only prints and sets a flag for the engine loop to act on, whereas Unity's Quit
            // shuts the player down.
            Console.WriteLine("[app] quit");
            EngineLoop.QuitRequested = true;
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }

    public static class SystemInfo
    {
        /// <summary>Stable on one machine: derived from its name and user.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    public enum KeyCode { Escape = 27 }

    /// <summary>The pointer is in world units, as there is no camera.</summary>
    public static class Input
    {
        internal static bool held, pendingDown, down, pendingEscape, escape;

        public static Vector3 mousePosition { get; internal set; }

        internal static void BeginFrame()
        {
            down = pendingDown;
            pendingDown = false;
            escape = pendingEscape;
            pendingEscape = false;
        }

        /// <summary>
        /// Only button 0 is tracked, so any other button reads as not pressed, unlike Unity, which
        /// also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButton(int button) { return button == 0 && (held || down); }
        /// <summary>
        /// Escape is the only key tracked, so GetKeyDown for any other key is always false here.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && escape; }
    }

    /// <summary>The device's storage: in memory, and in the file the host names, if any.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();
        private static string file;

        public static void UseFile(string path)
        {
            file = path;
            values.Clear();
            if (path != null && File.Exists(path))
            {
                foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)))
                    values[pair.Key] = pair.Value;
            }
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, JsonSerializer.SerializeToElement(value)); }
        public static void SetString(string key, string value) { Set(key, JsonSerializer.SerializeToElement(value)); }

        /// <summary>
        /// Unity's PlayerPrefs.Save is public, and by default Unity writes to disk at quit or when
        /// Save is called. Here Save is private and runs after every SetInt or SetString, rewriting
        /// the whole file with the keys in sorted order.
        /// </summary>
        private static void Save()
        {
            if (file != null)
                File.WriteAllText(file, JsonSerializer.Serialize(values.OrderBy(p => p.Key).ToDictionary(p => p.Key, p => p.Value)));
        }

        private static void Set(string key, JsonElement value)
        {
            values[key] = value;
            Save();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { name = EngineLoop.ActiveScene };
        }

        /// <summary>Destroys what DontDestroyOnLoad did not keep, then lays out the named scene.</summary>
        public static void LoadScene(string sceneName)
        {
            EngineLoop.LoadScene(sceneName);
        }
    }
}
