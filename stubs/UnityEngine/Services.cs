// Stands in for the Unity engine's static services: Debug, Application, Input, Screen, Time, PlayerPrefs, settings, Gizmos, scenes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Debug
    {
        // A player built for release.
        public static bool isDebugBuild { get { return false; } }

        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }

        public static void LogWarning(object message, Object context) { Console.WriteLine("Warning: " + message + " (" + context + ")"); }

        public static void LogError(object message) { Console.WriteLine("Error: " + message); }

        public static void LogError(object message, Object context) { Console.WriteLine("Error: " + message + " (" + context + ")"); }
    }

    public class Application
    {
        /// <summary>
        /// Always false, so code takes its player path. Unity gives true when running inside the
        /// editor.
        /// </summary>
        public static bool isEditor { get { return false; } }

        /// <summary>
        /// Taken from PERSISTENT_DATA_PATH, or else a folder under the system temp path. Unity
        /// picks a fixed per-platform folder.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(Path.GetTempPath(), "BridgeConstructor") : path;
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage language;
                var culture = CultureInfo.CurrentUICulture;
                while (!culture.Parent.Equals(CultureInfo.InvariantCulture) && !culture.Equals(CultureInfo.InvariantCulture)) culture = culture.Parent;
                return Enum.TryParse(culture.EnglishName, out language) ? language : SystemLanguage.Unknown;
            }
        }

        public static string loadedLevelName { get { return Host.ActiveScene; } }

        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }

        /// <summary>
        /// Only logs the URL, where Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        public static void Quit() { Host.RequestQuit(); }
    }

    public class Input
    {
        internal static Vector3 _mousePosition;
        internal static Touch[] _touches = new Touch[0];
        // Key codes, and 1000 + n for mouse button n: whether down, and the frame of the last change.
        private static readonly Dictionary<int, bool> _down = new Dictionary<int, bool>();
        private static readonly Dictionary<int, int> _changed = new Dictionary<int, int>();

        // Unity's default input manager: virtual buttons and their keys (Return, Escape, Space, left ctrl/alt/shift) or mouse buttons.
        private static readonly Dictionary<string, int[]> _virtualButtons = new Dictionary<string, int[]>
        {
            { "Submit", new[] { 13, 271 } }, { "Cancel", new[] { 27 } }, { "Jump", new[] { 32 } },
            { "Fire1", new[] { 306, 1000 } }, { "Fire2", new[] { 308, 1001 } }, { "Fire3", new[] { 304, 1002 } },
        };

        internal static void Clear()
        {
            _mousePosition = Vector3.zero;
            _touches = new Touch[0];
            _down.Clear();
            _changed.Clear();
        }

        internal static void SetButton(int code, bool down)
        {
            if (Get(code) == down) return;
            _down[code] = down;
            _changed[code] = Host.FrameCount + 1;
        }

        private static bool Get(int code) { bool down; return _down.TryGetValue(code, out down) && down; }

        private static bool ChangedThisFrame(int code) { int frame; return _changed.TryGetValue(code, out frame) && frame == Host.FrameCount; }

        public static Vector3 mousePosition { get { return _mousePosition; } }

        public static int touchCount { get { return _touches.Length; } }

        public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }

        public static bool GetMouseButton(int button) { return Get(1000 + button); }

        public static bool GetMouseButtonDown(int button) { return Get(1000 + button) && ChangedThisFrame(1000 + button); }

        public static bool GetMouseButtonUp(int button) { return !Get(1000 + button) && ChangedThisFrame(1000 + button); }

        public static bool GetKey(KeyCode key) { return Get((int)key); }

        public static bool GetKeyDown(KeyCode key) { return Get((int)key) && ChangedThisFrame((int)key); }

        public static bool GetButtonDown(string buttonName)
        {
            int[] codes;
            if (!_virtualButtons.TryGetValue(buttonName, out codes)) throw new ArgumentException("Input Button " + buttonName + " is not setup.");
            foreach (var code in codes)
                if (Get(code) && ChangedThisFrame(code)) return true;
            return false;
        }
    }

    public sealed class Screen
    {
        internal static int _width = 1024, _height = 768;
        internal static Rect _safeArea = new Rect(0f, 0f, 1024f, 768f);
        private static ScreenOrientation _orientation = ScreenOrientation.LandscapeLeft;

        public static int width { get { return _width; } }

        public static int height { get { return _height; } }

        // A desktop monitor's density.
        public static float dpi { get { return 96f; } }

        public static Rect safeArea { get { return _safeArea; } }

        /// <summary>
        /// Setting only stores the value. On a device, Unity also turns the screen.
        /// </summary>
        public static ScreenOrientation orientation { get { return _orientation; } set { _orientation = value; } }
    }

    public class Time
    {
        private static float _fixedDeltaTime = 0.02f;

        public static float time { get { return (float)Host.Time; } }

        public static float deltaTime { get { return Host.InFixedStep ? _fixedDeltaTime : Host.FrameTime; } }

        public static float fixedTime { get { return (float)Host.FixedTime; } }

        public static float fixedDeltaTime { get { return _fixedDeltaTime; } set { _fixedDeltaTime = value; } }

        // The host's clock: frames advance it, so waits and timeouts measured with it pass as frames run.
        public static float realtimeSinceStartup { get { return (float)Host.Time; } }

        public static int frameCount { get { return Host.FrameCount; } }
    }

    /// <summary>
    /// Values live in memory only and are lost when the process ends. Unity keeps them on disk
    /// between runs.
    /// </summary>
    public sealed class PlayerPrefs
    {
        private static readonly Dictionary<string, int> _values = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return _values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) { _values[key] = value; }

        public static void DeleteAll() { _values.Clear(); }
    }

    public sealed class QualitySettings
    {
        private static readonly string[] _names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        private static int _level = 5;

        public static string[] names { get { return (string[])_names.Clone(); } }

        public static int GetQualityLevel() { return _level; }

        public static void SetQualityLevel(int index) { _level = Math.Max(0, Math.Min(_names.Length - 1, index)); }
    }

    public sealed class RenderSettings
    {
        public static bool fog { get; set; }

        public static Color ambientLight { get; set; }
    }

    public sealed class SystemInfo
    {
        public static string deviceModel { get { return Environment.MachineName; } }
    }

    // Gizmos are drawn in the editor's scene view only; the player keeps the colour and draws nothing.
    public sealed class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public sealed class StaticBatchingUtility
    {
        // Combining only changes how the meshes are drawn, and nothing is drawn here: the objects stay as they are.
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string _name;

        internal Scene(string name) { _name = name; }

        public string name { get { return _name; } }
    }

    public class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene(Host.ActiveScene); }

        // Loads at the start of the next frame, as Unity does.
        public static void LoadScene(string sceneName) { Host.PendingScene = sceneName; }
    }
}

namespace UnityEngine.UI
{
    internal static class NamespaceMarker { }
}

namespace UnityEngine.SocialPlatforms
{
    internal static class NamespaceMarker { }
}
