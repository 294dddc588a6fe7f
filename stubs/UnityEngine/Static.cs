// Stand-in for Unity's engine API (Time, Input, Screen, Application, PlayerPrefs, Resources, Debug, GUI and the
// enums): a plain replacement written for this project, not Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time
        {
            get { return (float)EngineLoop.now; }
        }

        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    // The snapshot EngineLoop.Step takes of the host's input at the start of each frame.
    public static class Input
    {
        internal static bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static float scroll;

        public static Vector3 mousePosition { get; internal set; }

        public static DeviceOrientation deviceOrientation
        {
            get { return DeviceOrientation.Unknown; }
        }

        public static bool GetMouseButton(int button)
        {
            return held[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return down[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return up[button];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static float GetAxis(string axisName)
        {
            // Every axis but the scroll wheel reads 0 here, even names Unity does not define, for
            // which Unity throws.
            return axisName == "Mouse ScrollWheel" ? scroll : 0f;
        }
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 960;
        public static int height { get; internal set; } = 640;
        public static bool fullScreen { get; set; }
        public static bool showCursor { get; set; }

        public static Resolution[] resolutions
        {
            get
            {
                // This is a fixed list in this stub, while Unity reports the modes the monitor
                // supports.
                int[] m = { 800, 600, 960, 640, 1024, 768, 1280, 720, 1280, 800, 1920, 1080 };
                return Enumerable.Range(0, m.Length / 2).Select(i => new Resolution { width = m[2 * i], height = m[2 * i + 1] }).ToArray();
            }
        }

        // As in Unity, a windowed player gets the desktop's resolution (the default screen size here).
        public static Resolution currentResolution
        {
            get { return fullScreen ? new Resolution { width = width, height = height } : new Resolution { width = 960, height = 640 }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public enum RuntimePlatform
    {
        WindowsPlayer,
        IPhonePlayer,
        Android
    }

    public static class Application
    {
        internal static string pendingLevel;
        internal static List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static bool quit;

        public static string loadedLevelName { get; internal set; }
        public static int targetFrameRate { get; set; }

        public static RuntimePlatform platform
        {
            // This is always WindowsPlayer in this stub, whatever the host.
            get { return RuntimePlatform.WindowsPlayer; }
        }

        // Takes effect at the end of the frame.
        public static void LoadLevel(string name)
        {
            pendingLevel = name;
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            LoadLevel(levelName);
            AsyncOperation op = new AsyncOperation();
            loads.Add(op);
            return op;
        }

        public static void OpenURL(string url)
        {
            // The URL is only printed here, while Unity opens it in the system browser.
            Console.Out.WriteLine("OpenURL " + url);
        }

        public static void Quit()
        {
            quit = true;
        }
    }

    // Kept in memory and written to the JSON file (if any) on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data = new Dictionary<string, object>();
        static string file;

        internal static void Load(string path)
        {
            data.Clear();
            file = path;
            if (path == null || !File.Exists(path))
            {
                return;
            }
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
            {
                foreach (JsonProperty kind in doc.RootElement.EnumerateObject())
                {
                    foreach (JsonProperty e in kind.Value.EnumerateObject())
                    {
                        data[e.Name] = kind.Name == "int" ? e.Value.GetInt32() : kind.Name == "float" ? e.Value.GetSingle() : (object)e.Value.GetString();
                    }
                }
            }
        }

        static void Set(string key, object value)
        {
            if (value == null)
            {
                data.Remove(key);
            }
            else
            {
                data[key] = value;
            }
            if (file != null)
            {
                Dictionary<string, Dictionary<string, object>> o = new[] { "int", "float", "string" }.ToDictionary(k => k, k => new Dictionary<string, object>());
                foreach (KeyValuePair<string, object> kv in data)
                {
                    o[kv.Value is int ? "int" : kv.Value is float ? "float" : "string"][kv.Key] = kv.Value;
                }
                File.WriteAllText(file, JsonSerializer.Serialize(o, new JsonSerializerOptions { WriteIndented = true }));
            }
        }

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return data.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static string GetString(string key, string defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? "");
        }

        public static void DeleteKey(string key)
        {
            Set(key, null);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; set; }
    }

    public static class Resources
    {
        // A registered asset, else a TextAsset from <output>/Resources/<path>.json or .txt, else null.
        public static Object Load(string path)
        {
            Object asset;
            if (EngineLoop.resources.TryGetValue(path, out asset))
            {
                return asset;
            }
            foreach (string ext in new[] { ".json", ".txt" })
            {
                string f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(f))
                {
                    return new TextAsset { text = File.ReadAllText(f) };
                }
            }
            return null;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message ?? "Null");
        }

        public static void LogError(object message)
        {
            // This writes the same plain line as Log, so errors are not marked apart here, unlike
            // Unity, which logs them at error level.
            Log(message);
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }

    public enum EventType
    {
        KeyDown,
        Repaint
    }

    public class Event
    {
        public static Event current { get; internal set; }

        public EventType type { get; internal set; }
        public KeyCode keyCode { get; internal set; }
        public char character { get; internal set; }
    }

    public class GUIStyle
    {
        public Font font { get; set; }
    }

    public class GUISkin : Object
    {
        public GUIStyle textField { get; } = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin { get; } = new GUISkin();

        // The only field there is counts as focused: a KeyDown event appends its character or handles Backspace.
        public static string TextField(Rect position, string text)
        {
            Event e = Event.current;
            if (e == null || e.type != EventType.KeyDown)
            {
                return text;
            }
            if (e.keyCode == KeyCode.Backspace)
            {
                return text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
            }
            return e.character == 0 || char.IsControl(e.character) ? text : text + e.character;
        }
    }

    public enum KeyCode
    {
        None,
        Backspace,
        Return,
        Escape,
        Space,
        F,
        M,
        U,
        KeypadEnter
    }

    public enum DeviceOrientation
    {
        Unknown,
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft
    }
}
