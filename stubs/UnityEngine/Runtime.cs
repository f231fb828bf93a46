// Stand-in for Unity's runtime services: Time, Screen, Application, Input, Debug, PlayerPrefs and
// Resources. The host (EngineHost and the start) sets what a device would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get { return EngineHost.Step; } }
        public static float deltaTime { get { return EngineHost.Step * timeScale; } }
        /// <summary>Scaled seconds since the host started.</summary>
        public static float time { get; internal set; }
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.example.arcade";
        /// <summary>Reachable unless the host sets NotReachable.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>Set by Quit; the host's loop ends.</summary>
        public static bool isQuitRequested { get; internal set; }

        public static void OpenURL(string url)
        {
            EngineHost.Print("open url: " + url);
        }

        public static void Quit()
        {
            EngineHost.Print("application quit");
            isQuitRequested = true;
        }
    }

    public enum KeyCode { None, Escape }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>The host sets each value for one frame (keys, mouse presses) or until changed.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool mouseHeld, mouseDown, mouseUp;

        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        /// <summary>Host: the key goes down for the next frame.</summary>
        public static void PressKey(KeyCode key) { keysDown.Add(key); }

        /// <summary>Host: presses or releases the left button; the change shows for the next frame.</summary>
        public static void SetMouseButton(bool held)
        {
            mouseDown = held && !mouseHeld;
            mouseUp = !held && mouseHeld;
            mouseHeld = held;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            mouseDown = mouseUp = false;
        }

        internal static void Reset()
        {
            EndFrame();
            mouseHeld = false;
            mousePosition = acceleration = Vector3.zero;
            touches = new Touch[0];
        }
    }

    public static class Debug
    {
        public static void Log(object message) { EngineHost.Print("log: " + message); }
        public static void LogWarning(object message) { EngineHost.Print("warning: " + message); }
        public static void LogError(object message) { EngineHost.Print("error: " + message); }
        public static void LogException(Exception exception) { EngineHost.Print("exception: " + exception.GetType().Name + ": " + exception.Message); }
    }

    /// <summary>
    /// Kept in the JSON file that PLAYERPREFS_FILE names (playerprefs.json in the working folder when
    /// unset): read at first use, written on each change.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;

        public static string FilePath { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json"; } }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }

        public static void SetInt(string key, int value) { Save(key, JsonSerializer.SerializeToElement(value)); }
        public static void SetString(string key, string value) { Save(key, JsonSerializer.SerializeToElement(value)); }

        public static void DeleteAll()
        {
            Values.Clear();
            Write();
        }

        static void Save(string key, JsonElement value)
        {
            Values[key] = value;
            Write();
        }

        static void Write()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        /// <summary>Host: forget what was read, so the next use reads the file again.</summary>
        internal static void Reload() { values = null; }
    }

    public static class Resources
    {
        /// <summary>The TextAsset of Resources/path, with any extension, beside the program.</summary>
        public static Object Load(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
        }
    }
}
