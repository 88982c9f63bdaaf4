// Stand-in for the engine (Unity): time, randomness, logging, application, input, screen, saved prefs
// and resources, written from what the scripts call, not from the engine's source.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeValue;
        internal static double fixedTimeValue;
        internal static double unscaledTimeValue;
        private static float frameDelta;
        private static float unscaledFrameDelta;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        /// <summary>
        /// Inside FixedUpdate, the time of the fixed step.
        /// </summary>
        public static float time => (float)(Engine.InFixedStep ? fixedTimeValue : timeValue);
        public static float unscaledTime => (float)unscaledTimeValue;
        public static float deltaTime => Engine.InFixedStep ? fixedDeltaTime : frameDelta;
        public static float unscaledDeltaTime => unscaledFrameDelta;

        internal static void BeginFrame(double dt)
        {
            frameCount++;
            unscaledFrameDelta = (float)dt;
            frameDelta = (float)(dt * timeScale);
            unscaledTimeValue += dt;
            timeValue += dt * timeScale;
        }

        internal static void Reset()
        {
            timeValue = unscaledTimeValue = fixedTimeValue = 0;
            frameDelta = unscaledFrameDelta = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 0, so every run gives the same sequence until InitState is called, while
        /// Unity seeds differently at each start; even with the same seed, System.Random gives
        /// other values than Unity's generator.
        /// </summary>
        private static System.Random generator = new System.Random(0);

        public static void InitState(int seed) => generator = new System.Random(seed);

        /// <summary>
        /// The upper bound is excluded.
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : generator.Next(minInclusive, maxExclusive);
        }

        /// <summary>
        /// Both bounds can come out.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            double t = generator.Next() / (double)(int.MaxValue - 1);
            return minInclusive + (float)t * (maxInclusive - minInclusive);
        }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log);
        public static void LogWarning(object message) => Write(message, LogType.Warning);
        public static void LogError(object message) => Write(message, LogType.Error);
        public static void LogException(Exception exception) => Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace);

        private static void Write(object message, LogType type, string stackTrace = "")
        {
            string text = message?.ToString() ?? "Null";
            string prefix = type switch
            {
                LogType.Warning => "Warning: ",
                LogType.Error => "Error: ",
                LogType.Exception => "Exception: ",
                _ => ""
            };
            Console.WriteLine(prefix + text);
            Application.RaiseLog(text, stackTrace ?? "", type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Ends the host's frame loop.
        /// </summary>
        public static void Quit()
        {
            Engine.QuitRequested = true;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        internal static void Reset() => targetFrameRate = -1;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, while Unity reports the size of the real window or display.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    /// <summary>
    /// Set by the host or a test between frames; "down" flags last one frame.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static readonly bool[] mouseDown = new bool[3];

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        public static bool GetMouseButtonDown(int button) => mouseDown[button];

        public static float GetAxisRaw(string axisName)
        {
            return axisName switch
            {
                "Horizontal" => Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow),
                "Vertical" => Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow),
                _ => throw new ArgumentException($"Input Axis {axisName} is not setup.")
            };
        }

        private static float Axis(KeyCode key, KeyCode alternative) => held.Contains(key) || held.Contains(alternative) ? 1f : 0f;

        public static void PressKey(KeyCode key)
        {
            if (held.Add(key)) pressed.Add(key);
        }

        public static void ReleaseKey(KeyCode key) => held.Remove(key);
        public static void PressMouseButton(int button) => mouseDown[button] = true;

        internal static void EndFrame()
        {
            pressed.Clear();
            Array.Clear(mouseDown);
            mouseScrollDelta = Vector2.zero;
        }

        internal static void Reset()
        {
            held.Clear();
            EndFrame();
            mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        }
    }

    /// <summary>
    /// Kept in memory and written to a JSON file on Save; the file is read back at the first use after a
    /// start.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> values;

        /// <summary>
        /// Where Save writes; a test points it at a file of its own.
        /// </summary>
        public static string FilePath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "unity-host", "playerprefs.json");

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        public static void SetInt(string key, int value) => Values[key] = JsonSerializer.SerializeToElement(value);
        public static void SetFloat(string key, float value) => Values[key] = JsonSerializer.SerializeToElement((double)value);
        public static void SetString(string key, string value) => Values[key] = JsonSerializer.SerializeToElement(value);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int i) ? i : defaultValue;
        /// <summary>
        /// Reads any stored number, including one saved with SetInt, and GetInt likewise reads a
        /// whole-number float, while Unity returns the default for a key stored with another type.
        /// </summary>
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? (float)e.GetDouble() : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        internal static void Reset() => values = null;
    }

    /// <summary>
    /// Resources/&lt;path&gt; folders are filled by the host with Add.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, List<Object>> folders = new Dictionary<string, List<Object>>();

        public static void Add(string path, Object asset)
        {
            if (!folders.TryGetValue(path, out List<Object> list)) folders[path] = list = new List<Object>();
            list.Add(asset);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return folders.TryGetValue(path, out List<Object> list) ? list.OfType<T>().ToArray() : new T[0];
        }

        internal static void Reset() => folders.Clear();
    }
}
