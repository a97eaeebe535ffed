// Stand-in for UnityEngine's platform services (plain C#): Application, SystemInfo, QualitySettings,
// LayerMask, Resources, Debug (prints to Console.Out), PlayerPrefs (kept in a file in
// Application.persistentDataPath) and Input (set by the host through Engine.SetPointer).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8,
        Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return Engine.Platform; } }
        /// <summary>
        /// Fixed values here: Unity reports true for isEditor when running inside the Editor and
        /// false for isPlaying outside Play Mode.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static string version { get; set; } = "1.0";
        public static string productName { get; set; } = "Ball Chain";
        public static string identifier { get; set; } = "com.example.ballchain";
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// A save folder under the working directory here, unlike Unity, which uses a per-platform
        /// user data folder.
        /// </summary>
        public static string persistentDataPath { get; internal set; } = Path.GetFullPath("save");
        // Every address passed to OpenURL, in order.
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>
        /// Only logs and records the address; nothing is opened, unlike Unity.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
            OpenedUrls.Add(url);
        }
    }

    // Device figures the game reads; settable so a test can pick a device tier (kept across Engine.Reset).
    public static class SystemInfo
    {
        public static int graphicsMemorySize = 2048;
        public static int systemMemorySize = 4096;
        public static int processorCount = 8;
        public static int graphicsShaderLevel = 50;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "FireBalls", "Player", "Level", "DefaultBalls" };

        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }

    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public class Logger
    {
        public bool logEnabled = true;
    }

    public static class Debug
    {
        public static readonly Logger unityLogger = new Logger();

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }

        static void Write(string prefix, object message)
        {
            if (unityLogger.logEnabled) Console.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> data;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static Dictionary<string, string[]> Data { get { if (data == null) Load(); return data; } }

        internal static void Load()
        {
            data = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string[]>();
        }

        static string Get(string key, string type)
        {
            return Data.TryGetValue(key, out string[] v) && v[0] == type ? v[1] : null;
        }
        /// <summary>
        /// The file is rewritten on every set, unlike Unity, which writes to disk only on Save or
        /// when the application quits.
        /// </summary>
        static void Set(string key, string type, string value)
        {
            Data[key] = new[] { type, value };
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v = Get(key, "int");
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string v = Get(key, "float");
            return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }
        public static string GetString(string key, string defaultValue = "") { return Get(key, "string") ?? defaultValue; }
        public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "string", value); }
        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
        public static void DeleteAll() { Data.Clear(); Save(); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    // One pointer (mouse button 0 / a single finger). The host's SetPointer calls are applied one
    // per frame, in order, so a press and a release between two frames still give a down frame and
    // an up frame.
    public static class Input
    {
        static readonly Queue<KeyValuePair<Vector3, bool>> pending = new Queue<KeyValuePair<Vector3, bool>>();
        static Vector3 position;
        static bool held, down, up, moved;

        internal static void Enqueue(Vector3 p, bool pressed) { pending.Enqueue(new KeyValuePair<Vector3, bool>(p, pressed)); }

        internal static void Clear()
        {
            pending.Clear();
            position = Vector3.zero;
            held = down = up = moved = false;
        }

        internal static void NextFrame()
        {
            down = up = moved = false;
            if (pending.Count == 0) return;
            var next = pending.Dequeue();
            moved = next.Key != position;
            position = next.Key;
            down = next.Value && !held;
            up = !next.Value && held;
            held = next.Value;
        }

        public static Vector3 mousePosition { get { return position; } }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

        public static int touchCount { get { return held || up ? 1 : 0; } }
        public static Touch GetTouch(int index)
        {
            if (index != 0 || touchCount == 0) throw new ArgumentException("Index out of bounds.");
            TouchPhase phase = down ? TouchPhase.Began : up ? TouchPhase.Ended : moved ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { fingerId = 0, position = new Vector2(position.x, position.y), phase = phase };
        }
        public static Touch[] touches { get { return touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) }; } }
    }
}

namespace UnityEngine.SocialPlatforms
{
    // Placeholder: src only has a using for this namespace.
    public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }
}
