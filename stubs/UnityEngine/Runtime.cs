// Stand-in for the Unity engine's runtime services (UnityEngine): time, input, screen, logging and
// layer names. The host sets input and advances time through Host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        /// <summary>Scaled seconds since the start.</summary>
        public static float time { get; internal set; }
        /// <summary>The stand-in's unscaled clock, so runs repeat.</summary>
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class Input
    {
        internal static readonly HashSet<int> mouseButtons = new HashSet<int>();

        public static int touchCount { get; internal set; }

        public static bool GetMouseButton(int button) => mouseButtons.Contains(button);
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 320f;
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void Log(object message, LogType type)
        {
            Console.Error.WriteLine(type == LogType.Log ? $"{message}" : $"{type}: {message}");
            // The stack trace passed is always empty, where Unity passes one.
            logMessageReceived?.Invoke($"{message}", "", type);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Log(message, LogType.Log);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Application.Log(message, LogType.Warning);
        public static void LogError(object message) => Application.Log(message, LogType.Error);
        public static void LogException(Exception exception) => Application.Log(exception, LogType.Exception);
    }

    public static class LayerMask
    {
        private static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };

        /// <summary>Built-in layers keep their numbers; any other name takes the next free user layer.</summary>
        public static int NameToLayer(string layerName)
        {
            // Unity gives -1 for a name with no layer; this stub assigns one instead: with the
            // five built-ins held, the first new name gets 8 + 5 − 5 = 8, and the next gets 9.
            if (!layers.TryGetValue(layerName, out var layer))
                layers[layerName] = layer = 8 + layers.Count - 5;
            return layer;
        }
    }
}
