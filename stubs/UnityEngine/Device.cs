// Stand-in for the device side of the engine: Debug (standard error), Screen (a fixed size),
// Application and SystemInfo (fixed values), PlayerPrefs (kept in a file whose folder is the
// PLAYER_PREFS_DIR setting) and Input (the touches the Player types).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Console.Error.WriteLine("Exception: " + e);
        /// <summary>
        /// Nothing is drawn in this stub, whereas Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class Application
    {
        public static string version => "1.0.0";
        public static bool isPlaying => true;
        /// <summary>Set by Quit; the Player stops when it sees it.</summary>
        public static bool QuitRequested { get; private set; }
        public static void Quit() { QuitRequested = true; }
        /// <summary>The device would open a browser; the Player prints the address.</summary>
        public static event Action<string> UrlOpened;
        public static void OpenURL(string url) => UrlOpened?.Invoke(url);
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => "a3f9c2e17b5d4e08b6c1d2e3f4a5b6c7";
        public static string deviceModel => "Standin Phone";
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values;

        static string FilePath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("PLAYER_PREFS_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "pvp-flag-player");
                return Path.Combine(dir, "playerprefs.txt");
            }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) s_Values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                return s_Values;
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;
        /// <summary>
        /// Every value is kept as text, so a key saved with SetString or SetFloat still reads here
        /// as an int whenever it parses, whereas Unity keeps the stored type and gives the default
        /// for a key of another type.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) =>
            Values.TryGetValue(key, out string v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value ?? "";
        public static void SetInt(string key, int value) => Values[key] = value.ToString();
        public static void SetFloat(string key, float value) => Values[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        /// <summary>
        /// Nothing reaches the file until Save is called, and Quit does not call it, whereas Unity
        /// also writes PlayerPrefs to disk when the application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, Values.Select(kv => Escape(kv.Key) + "\t" + Escape(kv.Value)));
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Vector3 s_MousePosition;
        static bool s_Down, s_Held, s_Up;
        static Touch? s_Touch;
        static (Vector2 pos, bool release)? s_Pending;

        public static Vector3 mousePosition => s_MousePosition;
        /// <summary>
        /// Only button 0 ever reads as pressed here, whereas Unity also reports the right and
        /// middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && s_Down;
        public static bool GetMouseButton(int button) => button == 0 && s_Held;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_Up;
        public static int touchCount => s_Touch.HasValue ? 1 : 0;
        public static Touch GetTouch(int index)
        {
            if (index != 0 || !s_Touch.HasValue) throw new ArgumentException("Index out of bounds.");
            return s_Touch.Value;
        }
        /// <summary>
        /// This always gives 0 and accepts any name, whereas Unity returns the axis value and
        /// throws ArgumentException for an axis that is not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => 0;

        /// <summary>A touch at a screen point: down (and touch 0 began) for the next frame, up the frame after.</summary>
        public static void Tap(Vector2 screenPosition) { s_Pending = (screenPosition, false); }

        /// <summary>A finger dragged there: touch 0 moves to that point now and lifts the next frame.</summary>
        public static void Point(Vector2 screenPosition)
        {
            s_MousePosition = screenPosition;
            s_Held = true;
            // deltaPosition stays zero here, unlike Unity, which gives the movement since the last
            // frame.
            s_Touch = new Touch { fingerId = 0, position = screenPosition, phase = TouchPhase.Moved };
        }

        internal static void BeginFrame()
        {
            if (s_Pending.HasValue)
            {
                var p = s_Pending.Value;
                s_Pending = null;
                s_MousePosition = p.pos;
                s_Down = true; s_Held = true; s_Up = false;
                s_Touch = new Touch { fingerId = 0, position = p.pos, phase = TouchPhase.Began };
            }
            else if (s_Held)
            {
                s_Down = false; s_Held = false; s_Up = true;
                s_Touch = new Touch { fingerId = 0, position = s_MousePosition, phase = TouchPhase.Ended };
            }
            else
            {
                s_Up = false;
                s_Touch = null;
            }
        }

        internal static void EndFrame() { }
    }
}
