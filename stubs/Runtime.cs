// Stand-in for the Unity engine (UnityEngine): Time, Input, Screen, Application, Debug, PlayerPrefs, Resources, assets, SceneManager. Plain behaviour so the project's scripts run outside Unity.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)Engine.time;
        public static float deltaTime { get; internal set; } = 1f / 60f;
        /// <summary>
        /// Fixed at 1/60 s in this stub, while Unity reports the real time the last frame took.
        /// </summary>
        public static float unscaledDeltaTime => 1f / 60f;
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup => (float)Engine.realtime;
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { Escape }
    public enum TouchPhase { Began, Moved }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal class InputFrame
        {
            public readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
            public readonly HashSet<int> mouseDown = new HashSet<int>(), mouseUp = new HashSet<int>();
            public readonly List<Touch> touches = new List<Touch>();
        }
        static readonly List<InputFrame> queue = new List<InputFrame>();
        static InputFrame cur = new InputFrame();

        // offset 0 = the next frame
        internal static InputFrame Frame(int offset)
        {
            while (queue.Count <= offset) queue.Add(new InputFrame());
            return queue[offset];
        }
        internal static void BeginFrame()
        {
            cur = queue.Count > 0 ? queue[0] : new InputFrame();
            if (queue.Count > 0) queue.RemoveAt(0);
        }
        internal static void EndFrame() => cur = new InputFrame();
        internal static void Clear() { queue.Clear(); cur = new InputFrame(); }

        public static bool multiTouchEnabled { get; set; } = true;
        public static bool GetKeyUp(KeyCode key) => cur.keysUp.Contains(key);
        public static bool GetMouseButtonDown(int button) => cur.mouseDown.Contains(button);
        public static bool GetMouseButtonUp(int button) => cur.mouseUp.Contains(button);
        public static Touch[] touches => cur.touches.ToArray();
    }

    public static class Screen
    {
        /// <summary>
        /// Width, height and dpi are fixed in this stub at 720 × 1280 and 320 dpi; Unity reports
        /// the actual device screen.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
        public static float dpi => 320f;
        public static SleepTimeout sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public enum SleepTimeout { SystemSetting, NeverSleep }

    public enum RuntimePlatform { IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "unity-standin");
        /// <summary>
        /// Always LinuxPlayer in this stub; Unity reports the platform the player really runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = -1;
    }

    public static class Debug
    {
        /// <summary>
        /// Prefixes the time in seconds to two decimals and goes to the host log; Unity's Debug.Log
        /// writes the message as given to its console.
        /// </summary>
        public static void Log(object message) => Engine.Log($"[{Time.time:0.00}] {message}");
    }

    // Kept in PlayerPrefs.json under Application.persistentDataPath, written on each change: key -> [type, value].
    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> prefs;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, string[]> Prefs { get { if (prefs == null) Reload(); return prefs; } }
        internal static void Reload()
        {
            prefs = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string[]>();
        }
        /// <summary>
        /// Each Set writes the whole file at once in this stub; Unity keeps changes in memory until
        /// Save or quit.
        /// </summary>
        static void Set(string key, string type, string value) { Prefs[key] = new[] { type, value }; Save(); }
        static string Get(string key, string type) => Prefs.TryGetValue(key, out var v) && v[0] == type ? v[1] : null;
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
        }
        public static void SetInt(string key, int value) => Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "string", value);
        public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, "int"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static float GetFloat(string key, float defaultValue = 0f) { string v = Get(key, "float"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") => Get(key, "string") ?? defaultValue;
        public static void DeleteKey(string key) { Prefs.Remove(key); Save(); }
    }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public string text { get; }
        internal TextAsset(string text) { this.text = text; }
    }

    public class ScriptableObject : Object { }

    // Assets from the Resources folder beside the built assembly; prefabs from Engine.RegisterPrefab.
    public static class Resources
    {
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>
        /// Only prefabs registered with the host are found in this stub; Unity's non-generic Load
        /// returns any asset under a Resources folder.
        /// </summary>
        public static Object Load(string path) => Engine.prefabs.TryGetValue(path, out GameObject go) ? go : null;

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject) || typeof(T) == typeof(Object)) return Load(path) as T;
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").Where(f => !f.EndsWith(".meta")).OrderBy(f => f).FirstOrDefault();
            return file == null ? null : FromFile<T>(file);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal)
                .Select(FromFile<T>).Where(a => a != null).ToArray();
        }

        static T FromFile<T>(string file) where T : Object
        {
            string name = Path.GetFileNameWithoutExtension(file);
            Object asset;
            if (typeof(T) == typeof(Sprite)) asset = new Sprite();
            else if (typeof(T) == typeof(TextAsset)) asset = new TextAsset(File.ReadAllText(file));
            else if (typeof(T) == typeof(AudioClip)) asset = new AudioClip(name, 0.5f);
            else if (typeof(ScriptableObject).IsAssignableFrom(typeof(T)) && file.EndsWith(".json"))
                asset = (Object)JsonSerializer.Deserialize(File.ReadAllText(file), typeof(T), new JsonSerializerOptions { IncludeFields = true });
            else return null;
            asset.name = name;
            return (T)asset;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Both load at the end of the current frame.
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        /// <summary>
        /// The returned operation carries no progress or completion state in this stub, unlike
        /// Unity's, which reports progress and isDone.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) { Engine.pendingScene = sceneName; return new AsyncOperation(); }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction { }
}
