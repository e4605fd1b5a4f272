// Stand-in for Unity's static services: Time, Input, Application, Resources, PlayerPrefs, Debug, Screen, SystemInfo.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void BeginFrame()
        {
            deltaTime = Engine.frameTime * timeScale;
            time += deltaTime;
            // Real time advances by the fixed frameTime, not by the wall clock as Unity's
            // realtimeSinceStartup does, and deltaTime never varies from frame to frame.
            realtimeSinceStartup += Engine.frameTime;
            frameCount++;
        }

        internal static void Reset() { timeScale = 1f; time = deltaTime = realtimeSinceStartup = 0f; frameCount = 0; }
    }

    public enum KeyCode { None, Escape, Return, Space, Menu }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        /// <summary>The host presses a key for the next frame.</summary>
        public static void PressKey(KeyCode key) { keys.Add(key); }

        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Only 0 or 1, unlike Unity, whose progress rises during the load. Here the load finishes
        /// in the end-of-frame step of the frame that asked for it.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static string loadedLevelName { get; internal set; } = string.Empty;
        public static bool quitting { get; private set; }
        public static readonly List<string> openedURLs = new List<string>();

        public static void LoadLevel(string name) { Engine.pendingLevel = name; }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            Engine.pendingLevel = name;
            return Engine.pendingOperation = new AsyncOperation();
        }

        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            PlayerPrefs.Save();
            // Only sets a flag that Engine.Run stops on, and the process goes on; on a device,
            // Unity ends the application.
            quitting = true;
        }

        internal static void Reset() { quitting = false; openedURLs.Clear(); loadedLevelName = string.Empty; }
    }

    public class TextAsset : Object
    {
        public string text;
        public byte[] bytes;
    }

    public static class Resources
    {
        /// <summary>The output's Resources/ folder.</summary>
        public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path)
        {
            if (Engine.prefabs.TryGetValue(path, out Object prefab)) return prefab;
            string dir = Path.Combine(folder, Path.GetDirectoryName(path) ?? string.Empty);
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
            if (file == null) return null;
            byte[] bytes = File.ReadAllBytes(file);
            // Every file comes back as a TextAsset, whatever its extension, whereas Unity gives
            // the type the asset was imported as, such as a Texture2D for an image.
            return new TextAsset { name = Path.GetFileName(path), bytes = bytes, text = System.Text.Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF') };
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>The JSON file the preferences are saved to and read from at start.</summary>
        public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json";
        private static Dictionary<string, object> prefs;

        private static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    prefs = new Dictionary<string, object>();
                    if (File.Exists(path))
                        foreach (var kv in JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)))
                            prefs[kv.Key] = kv.Value is long l ? (int)l : kv.Value is double d ? (float)d : kv.Value;
                }
                return prefs;
            }
        }

        public static void SetInt(string key, int value) { Prefs[key] = value; }
        public static void SetFloat(string key, float value) { Prefs[key] = value; }
        public static void SetString(string key, string value) { Prefs[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return Prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { Prefs.Remove(key); }
        public static void DeleteAll() { Prefs.Clear(); }
        public static void Save() { File.WriteAllText(path, JsonConvert.SerializeObject(Prefs, Formatting.Indented)); }

        /// <summary>Forgets what is in memory; the next read loads the file again.</summary>
        internal static void Reset() { prefs = null; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static int sleepTimeout;
    }

    public static class SystemInfo
    {
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static int graphicsShaderLevel = 30;
        public static int graphicsMemorySize = 512;
        public static int systemMemorySize = 2048;
    }
}
