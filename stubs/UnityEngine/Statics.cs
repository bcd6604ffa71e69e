// A stand-in for the Unity engine: time, application, saved values, input, screen and debug output.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; } = string.Empty;

        public static void LoadLevel(string name)
        {
            int index = Host.scenes.FindIndex(s => s.name == name);
            if (index < 0) throw new ArgumentException("Scene '" + name + "' is not registered");
            LoadLevel(index);
        }

        public static void LoadLevel(int index) => Host.pendingLoad = index;

        public static void Quit() => Host.quit = true;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary for the life of the process, unlike Unity, which
        /// keeps them on disk between runs.
        /// </summary>
        internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key) => ints.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) => ints[key] = value;
    }

    public enum KeyCode { Escape = 27, P = 112 }

    public static class Input
    {
        internal static readonly HashSet<string> lastButtons = new HashSet<string>();
        internal static readonly HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();

        public static string inputString => Host.typed ?? string.Empty;
        public static bool GetButton(string buttonName) => Host.buttons.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => GetButton(buttonName) && !lastButtons.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => !GetButton(buttonName) && lastButtons.Contains(buttonName);
        /// <summary>
        /// GetAxis returns the set value at once, the same as GetAxisRaw, unlike Unity, which
        /// smooths GetAxis toward the input over time.
        /// </summary>
        public static float GetAxis(string axisName) => Host.axes.TryGetValue(axisName, out float value) ? value : 0;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetKeyDown(KeyCode key) => Host.keys.Contains(key) && !lastKeys.Contains(key);
    }

    public static class Screen
    {
        public static int width = 1280, height = 800;
        public static bool fullScreen;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}
