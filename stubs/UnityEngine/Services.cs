// Stand-in for Unity's player services: Time, Input, Screen, Debug, Application, PlayerPrefs (a
// real store in a file), SystemInfo, QualitySettings, ScreenCapture, Resources and the coroutine
// waits. Outside effects print one line each: "log: ...", "url: ...", "quit", "screenshot: ...".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        static double scaledTime;
        static double realTime;
        static float scaledDelta;
        internal static bool inFixedStep;

        public static float time { get { return (float)scaledTime; } }
        public static float unscaledTime { get { return (float)realTime; } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : scaledDelta; } }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            realTime += dt;
            // No maximumDeltaTime cap: a long host step passes through whole, where Unity caps
            // deltaTime (a third of a second by default).
            scaledDelta = dt * timeScale;
            scaledTime += scaledDelta;
        }

        internal static void Reset()
        {
            scaledTime = realTime = 0;
            scaledDelta = unscaledDeltaTime = 0;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public enum KeyCode { None, Space, Escape, Mouse1 }

    public enum TouchType { Direct, Stylus }

    public struct Touch
    {
        public float pressure;
        public float maximumPossiblePressure;
        public TouchType type;
    }

    /// <summary>No touch screen: the host sets the mouse and keys between frames.</summary>
    public static class Input
    {
        static readonly bool[] held = new bool[3];
        static readonly bool[] pressedPending = new bool[3];
        static readonly bool[] pressed = new bool[3];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysPending = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }
        public static bool touchPressureSupported { get { return false; } }
        public static bool stylusTouchSupported { get { return false; } }
        public static int touchCount { get { return 0; } }

        /// <summary>
        /// Any index gives an empty Touch; Unity throws for an index not below touchCount.
        /// </summary>
        public static Touch GetTouch(int index) { return new Touch(); }
        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return pressed[button]; }
        /// <summary>
        /// KeyCode.Mouse1 is only a key the host sets, not tied to mouse button 1 as in Unity.
        /// </summary>
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        /// <summary>Host side: a button goes down (seen as pressed in the next frame) or up.</summary>
        public static void SetMouseButton(int button, bool down)
        {
            if (down && !held[button]) pressedPending[button] = true;
            held[button] = down;
        }

        /// <summary>Host side: a key goes down (seen as pressed in the next frame) or up.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (!down) keys.Remove(key);
            else if (keys.Add(key)) keysPending.Add(key);
        }

        internal static void BeginFrame()
        {
            for (int i = 0; i < held.Length; i++)
            {
                pressed[i] = pressedPending[i];
                pressedPending[i] = false;
            }
            keysDown.Clear();
            keysDown.UnionWith(keysPending);
            keysPending.Clear();
        }

        internal static void EndFrame()
        {
            Array.Clear(pressed, 0, pressed.Length);
            keysDown.Clear();
        }

        internal static void Reset()
        {
            Array.Clear(held, 0, held.Length);
            Array.Clear(pressed, 0, pressed.Length);
            Array.Clear(pressedPending, 0, pressedPending.Length);
            keys.Clear();
            keysPending.Clear();
            keysDown.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here and 1280 by 720 until set; Unity's are read-only and give the window's
        /// size.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("log: " + message); }
        public static void LogError(object message) { Console.WriteLine("log: " + message); }
    }

    public enum SystemLanguage { English, ChineseSimplified, ChineseTraditional, Unknown }

    public static class Application
    {
        /// <summary>As Unity's Linux player: a folder under the user's home; the host may set another.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "DefaultCompany", "Game");

        /// <summary>From the process's UI culture.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                for (CultureInfo c = CultureInfo.CurrentUICulture; c.Name != ""; c = c.Parent)
                {
                    if (c.Name == "zh-Hans") return SystemLanguage.ChineseSimplified;
                    if (c.Name == "zh-Hant") return SystemLanguage.ChineseTraditional;
                    if (c.Name == "en") return SystemLanguage.English;
                }
                return SystemLanguage.Unknown;
            }
        }

        public static void Quit()
        {
            Console.WriteLine("quit");
            Engine.quitRequested = true;
        }

        public static void OpenURL(string url) { Console.WriteLine("url: " + url); }
    }

    /// <summary>Kept in memory and written to prefs.txt under Application.persistentDataPath by Save.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                // The store follows Application.persistentDataPath: changing it drops unsaved
                // values and loads that folder's prefs.txt, while Unity's PlayerPrefs do not move
                // with that path.
                if (values != null && loadedFrom == FilePath) return values;
                values = new Dictionary<string, object>();
                loadedFrom = FilePath;
                if (!File.Exists(FilePath)) return values;
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length != 3) continue;
                    if (parts[0] == "int") values[parts[1]] = int.Parse(parts[2], CultureInfo.InvariantCulture);
                    else if (parts[0] == "float") values[parts[1]] = float.Parse(parts[2], CultureInfo.InvariantCulture);
                    else values[parts[1]] = parts[2];
                }
                return values;
            }
        }

        internal static void Unload() { values = null; }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }

        /// <summary>
        /// Only this writes the file; Unity also writes PlayerPrefs when the application quits.
        /// </summary>
        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
                string text = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                lines.Add(type + "\t" + pair.Key + "\t" + text);
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, lines);
        }
    }

    public static class SystemInfo
    {
        /// <summary>The environment variable DEVICE_MODEL where it is set, else a desktop model.</summary>
        public static string deviceModel { get; set; } = Environment.GetEnvironmentVariable("DEVICE_MODEL") ?? "Desktop PC";
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class ScreenCapture
    {
        /// <summary>Nothing is rendered: writes a blank 1x1 PNG under the persistent data path.</summary>
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.Combine(Application.persistentDataPath, filename);
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllBytes(path, Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII="));
            Console.WriteLine("screenshot: " + path);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>Reads Resources/path.txt beside the program, where the game's resources are copied.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            // Any type but TextAsset gives null, and only a .txt file is looked for; Unity loads
            // assets of every type.
            if (typeof(T) != typeof(TextAsset) || !File.Exists(file)) return null;
            return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } as T;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public float waitTime { get; set; }
    }
}
