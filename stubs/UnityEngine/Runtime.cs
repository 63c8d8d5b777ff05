// Stands in for Unity's runtime services: Time, Random, Debug (to standard error), Application,
// Screen, Input (driven by the host through EngineLoop), GUI (nothing is drawn) and the GUI event
// that EngineLoop sets for each OnGUI pass.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        static double gameTime;

        public static double timeAsDouble => gameTime;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt;
            gameTime += deltaTime;
        }

        internal static void Reset()
        {
            gameTime = 0;
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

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

    public enum LogType { Error, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);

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
                : type == LogType.Exception ? "[Exception] " : "[Error] ";
            Console.Error.WriteLine(prefix + text);
            Application.RaiseLog(text, type == LogType.Exception ? (message as Exception)?.StackTrace ?? "" : "", type);
        }
    }

    public static class Application
    {
        static string dataPath;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Every Debug message, as in Unity.</summary>
        public static event LogCallback logMessageReceived;

        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static string productName => "Bakery";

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

        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        internal static void RaiseLog(string text, string stackTrace, LogType type) => logMessageReceived?.Invoke(text, stackTrace, type);
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();   // queued by the host
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();      // down during this frame

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>No mouse button is ever held: the host has no mouse.</summary>
        public static bool GetMouseButton(int button) => false;

        /// <summary>Not Unity API (the host's): holds the key down for the next frame only.</summary>
        public static void PressKey(KeyCode key) => pressed.Add(key);

        internal static void BeginFrame()
        {
            down.UnionWith(pressed);
            pressed.Clear();
        }

        // Keys pressed for a frame are released after it; outside a frame nothing reads as down.
        internal static void EndFrame()
        {
            down.Clear();
        }

        internal static void Reset()
        {
            pressed.Clear();
            down.Clear();
        }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawTexture(Rect position, Texture image) { }
    }

    public enum EventType { Repaint = 7, Layout = 8 }

    public class Event
    {
        public static Event current { get; internal set; }
        public EventType type { get; internal set; }
    }
}
