// Stand-in for the engine's services: simulated Time, Debug printing to standard output,
// PlayerPrefs kept in memory and saved to the file a setting names, Input keys the host presses,
// Application and SystemInfo facts of this machine, and Screen.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get { return Engine.FrameTime * timeScale; } }
        public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
        /// <summary>
        /// Unlike Unity, where fixedDeltaTime is a settable step that defaults to 0.02 s, this stub
        /// ties it to the frame time and it cannot be set.
        /// </summary>
        public static float fixedDeltaTime { get { return Engine.FrameTime; } }
        public static float realtimeSinceStartup { get; private set; }
        /// <summary>
        /// Unity resets timeSinceLevelLoad on each scene load, but this stub returns the time
        /// counted since Reset, so it keeps running across loads.
        /// </summary>
        public static float timeSinceLevelLoad { get { return time; } }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;

        internal static void Advance(float dt)
        {
            time += dt * timeScale;
            realtimeSinceStartup += dt;
            frameCount++;
        }

        internal static void Reset()
        {
            time = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string file;

        // The file the preferences are read from and saved to; null keeps them in memory only.
        public static string FilePath
        {
            get { return file; }
            set
            {
                file = value;
                values.Clear();
                if (file == null || !File.Exists(file)) return;
                foreach (string line in File.ReadAllLines(file))
                {
                    int tab = line.IndexOf('\t');
                    if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                }
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

        static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\"); }

        public static void Save()
        {
            if (file == null) return;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in values) lines.Add(Escape(kv.Key) + "\t" + Escape(kv.Value));
            File.WriteAllLines(file, lines);
        }

        static void Set(string key, string value)
        {
            values[key] = value;
            // Each set rewrites the whole file at once, whereas Unity keeps changes in memory
            // until Save or a normal quit.
            Save();
        }

        public static void SetInt(string key, int value) { Set(key, "i" + value); }
        public static void SetFloat(string key, float value) { Set(key, "f" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s" + value); }

        static string Get(string key, char kind)
        {
            string v;
            return values.TryGetValue(key, out v) && v.Length > 0 && v[0] == kind ? v.Substring(1) : null;
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { string v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); Save(); }
        public static void DeleteAll() { values.Clear(); Save(); }
    }

    public enum KeyCode { None, Escape, Return, Space, Backspace }

    // Keys pressed by the host for the coming frame.
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static void Press(KeyCode key) { down.Add(key); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        /// <summary>
        /// Unity's GetKey stays true for as long as a key is held, but here it is true only in the
        /// frame the host pressed the key, the same as GetKeyDown.
        /// </summary>
        public static bool GetKey(KeyCode key) { return down.Contains(key); }

        internal static void EndFrame() { down.Clear(); }

        internal static void Reset() { down.Clear(); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum RuntimePlatform { Android, IPhonePlayer, WindowsEditor, LinuxPlayer }

    public enum SystemLanguage { English, Thai, Japanese, Chinese, Korean, Indonesian, Portuguese, Spanish, Unknown }

    public static class Application
    {
        public static bool runInBackground;
        public static int targetFrameRate = 30;
        public static string version = "1.0";
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        // The device's connection: reachable unless a test cuts it.
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string loadedLevelName { get { return Engine.LoadedScene; } }
        public static string persistentDataPath { get { return Path.GetTempPath(); } }

        // The URLs the game asked the device to open, in order.
        public static readonly List<string> OpenedUrls = new List<string>();

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Debug.Log("OpenURL " + url);
        }

        public static void LoadLevel(string name) { Engine.LoadScene(name); }

        /// <summary>
        /// Unity closes the player here, but this stub only logs.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); }
    }

    public static class SystemInfo
    {
        public static int systemMemorySize = 2048;
        public static string deviceUniqueIdentifier { get { return "host-device"; } }
        public static string deviceModel { get { return "host"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static bool fullScreen = true;
    }
}

namespace UnityEngine
{
    // The device clipboard.
    public static class GUIUtility
    {
        public static string systemCopyBuffer = "";
    }
}

// Namespaces the game's scripts import without using any of their types: one type each.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser { }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour { }
}
