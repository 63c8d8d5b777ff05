// Stands in for Unity's runtime services: Time, Random, Debug (to standard error), Application,
// Screen, Input (driven by the host through EngineLoop) and GUI (nothing is drawn).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        static double gameTime, realTime;

        public static float time => (float)gameTime;
        public static double timeAsDouble => gameTime;
        public static float timeSinceLevelLoad => (float)gameTime;
        public static float deltaTime { get; private set; }
        public static float unscaledTime => (float)realTime;
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup => (float)realTime;
        public static double realtimeSinceStartupAsDouble => realTime;
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            realTime += dt;
            gameTime += deltaTime;
        }

        internal static void Reset()
        {
            gameTime = realTime = 0;
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) => generator = new System.Random(seed);

        /// <summary>min inclusive, max exclusive (min when they are equal).</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive) return generator.Next(minInclusive, maxExclusive);
            return maxExclusive + 1 + generator.Next(minInclusive - maxExclusive);
        }

        /// <summary>Both ends inclusive.</summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        /// <summary>Between 0 and 1, both inclusive.</summary>
        public static float value => (float)(generator.Next() / (double)(int.MaxValue - 1));
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);

        public static void Assert(bool condition)
        {
            if (!condition) Write(LogType.Assert, "Assertion failed");
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition) Write(LogType.Assert, message);
        }

        // The exception with its stack, less the engine's reflection frames that called the script.
        static string Describe(Exception ex)
        {
            var lines = new List<string>();
            foreach (string line in ex.ToString().Split('\n'))
                if (!line.TrimStart().StartsWith("at System.Reflection.")) lines.Add(line.TrimEnd('\r'));
            return string.Join("\n", lines);
        }

        internal static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message is Exception ex ? Describe(ex) : message.ToString();
            string prefix = type == LogType.Log ? "[Log] " : type == LogType.Warning ? "[Warning] "
                : type == LogType.Exception ? "[Exception] " : type == LogType.Assert ? "[Assert] " : "[Error] ";
            Console.Error.WriteLine(prefix + text);
            Application.RaiseLog(text, type == LogType.Exception ? (message as Exception)?.StackTrace ?? "" : "", type);
        }
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        static string dataPath;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Every Debug message, as in Unity.</summary>
        public static event LogCallback logMessageReceived;

        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isMobilePlatform => false;
        public static string productName => "Bakery";
        public static string version => "1.0";
        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The folder set with EngineLoop.SetDataPath (default ./save); it exists.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null) SetDataPath("save");
                return dataPath;
            }
        }

        internal static void SetDataPath(string path)
        {
            string full = Path.GetFullPath(path);
            Directory.CreateDirectory(full);
            if (dataPath == full) return;
            PlayerPrefs.Flush();
            PlayerPrefs.ClearCache();
            dataPath = full;
        }

        /// <summary>Asks the host to stop: EngineLoop.QuitRequested becomes true.</summary>
        public static void Quit() => EngineLoop.QuitRequested = true;
        public static void Quit(int exitCode) => Quit();

        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        internal static void RaiseLog(string text, string stackTrace, LogType type) => logMessageReceived?.Invoke(text, stackTrace, type);
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
        public static float dpi => 96f;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();   // queued by the host
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();      // down during this frame
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();        // released after the last frame
        static readonly bool[] mouseHeld = new bool[3], mouseWas = new bool[3], mouseNow = new bool[3];

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKey(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool anyKeyDown => down.Count > 0;
        public static bool GetMouseButton(int button) => button >= 0 && button < 3 && mouseNow[button];
        public static bool GetMouseButtonDown(int button) => GetMouseButton(button) && !mouseWas[button];
        public static bool GetMouseButtonUp(int button) => button >= 0 && button < 3 && !mouseNow[button] && mouseWas[button];
        public static Vector3 mousePosition => Vector3.zero;
        public static int touchCount => 0;

        /// <summary>Not Unity API (the host's): holds the key down for the next frame only.</summary>
        public static void PressKey(KeyCode key) => pressed.Add(key);

        internal static void SetMouse(int button, bool held)
        {
            if (button >= 0 && button < 3) mouseHeld[button] = held;
        }

        internal static void BeginFrame()
        {
            down.UnionWith(pressed);
            pressed.Clear();
            up.ExceptWith(down);
            for (int i = 0; i < 3; i++) mouseNow[i] = mouseHeld[i];
        }

        // Keys pressed for a frame are released after it; outside a frame nothing reads as down.
        internal static void EndFrame()
        {
            up.Clear();
            up.UnionWith(down);
            down.Clear();
            Array.Copy(mouseNow, mouseWas, 3);
        }

        internal static void Reset()
        {
            pressed.Clear();
            down.Clear();
            up.Clear();
            Array.Clear(mouseHeld);
            Array.Clear(mouseWas);
            Array.Clear(mouseNow);
        }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }

        public static void DrawTexture(Rect position, Texture image) { }
    }
}
