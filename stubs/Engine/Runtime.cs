// Stand-in for Unity's runtime services (UnityEngine): Time, Screen, Application, Debug, PlayerPrefs (kept in the file
// that PLAYERPREFS_FILE names), Resources (placeholders beside the program), SystemInfo, RenderSettings, Input, Social.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public enum KeyCode { Escape, Q, H, S }
    public enum TouchPhase { Began, Moved, Ended, Canceled }
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, LinuxPlayer }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale = 1;
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            deltaTime = dt * timeScale;
            time += deltaTime;
            realtimeSinceStartup += dt;
            frameCount++;
        }

        internal static void Reset() { time = 0; deltaTime = 0; timeScale = 1; realtimeSinceStartup = 0; frameCount = 0; }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 480 by 800 pixels, unlike Unity, which reports the real window or
        /// display size.
        /// </summary>
        public static int width { get { return 480; } }
        public static int height { get { return 800; } }
    }

    public static class Application
    {
        /// <summary>
        /// Always reports a Linux player, unlike Unity, which reports the platform actually
        /// running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static int targetFrameRate { get; set; }
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; }
        public static void LoadLevel(int index) { Host.LoadLevel(index, false); }
        public static void LoadLevel(string name) { Host.LoadLevel(name, false); }
        public static void LoadLevelAdditive(string name) { Host.LoadLevel(name, true); }
        /// <summary>
        /// Only writes the address to the output, while Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Host.Output("open URL: " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Output("log: " + message); }
        public static void LogError(object message) { Host.Output("error: " + message); }
        /// <summary>
        /// Does nothing, unlike Unity, where it pauses the game in the editor.
        /// </summary>
        public static void Break() { }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return "device-" + Environment.MachineName; } }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        private static string FilePath { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE"); } }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!string.IsNullOrEmpty(FilePath) && File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        values[p[1]] = p[0] == "i" ? int.Parse(p[2]) : p[0] == "f" ? (object)float.Parse(p[2], CultureInfo.InvariantCulture) : p[2];
                    }
                return values;
            }
        }

        private static T Get<T>(string key, T defaultValue) { object v; return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue; }
        /// <summary>
        /// Every change is written to the file at once, while Unity keeps changes in memory until
        /// Save or a normal quit.
        /// </summary>
        private static void Set(string key, object value) { Values[key] = value; Save(); }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        // Forget what is in memory, so that the next read takes the file again (a new start of the game).
        public static void Reload() { values = null; }

        public static void Save()
        {
            if (string.IsNullOrEmpty(FilePath)) return;
            File.WriteAllLines(FilePath, Values.Select(p => string.Format(CultureInfo.InvariantCulture, "{0}\t{1}\t{2}",
                p.Value is int ? "i" : p.Value is float ? "f" : "s", p.Key, p.Value)));
        }
    }

    public static class Resources
    {
        public static Object Load(string name)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            string png = Path.Combine(dir, name + ".png");
            if (File.Exists(png)) return Texture2D.FromBytes(name, File.ReadAllBytes(png));
            if (File.Exists(Path.Combine(dir, name + ".guiskin"))) return new GUISkin { name = name };
            return null;
        }
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    public static class Input
    {
        private static Touch[] current = new Touch[0];
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static int touchCount { get { return current.Length; } }
        public static Touch[] touches { get { return current.ToArray(); } }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        internal static void SetTouch(TouchPhase phase, Vector2 position, Vector2 delta)
        {
            current = new[] { new Touch { phase = phase, position = position, deltaPosition = delta } };
        }

        internal static void Clear() { current = new Touch[0]; keysDown.Clear(); }
    }

    public static class Social
    {
        // No user is signed in here: every report is refused, as on a device without a signed-in player.
        public static IAchievement CreateAchievement() { return new Achievement(); }
        public static void ReportScore(long score, string board, Action<bool> callback) { callback(false); }

        private class Achievement : IAchievement
        {
            public string id { set { } }
            public double percentCompleted { set { } }
            public void ReportProgress(Action<bool> callback) { callback(false); }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement
    {
        string id { set; }
        double percentCompleted { set; }
        void ReportProgress(System.Action<bool> callback);
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform { }
}
