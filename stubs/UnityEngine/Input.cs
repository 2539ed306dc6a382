// Unity engine stand-in: Input, KeyCode, Touch, TouchPhase, Screen, Application, Time and Debug.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> sHeld = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> sDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> sUp = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> sPendingDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> sPendingUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        public static Vector3 acceleration { get; internal set; }
        public static Touch[] touches { get; internal set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }

        public static bool GetKey(KeyCode key) { return sHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return sDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return sUp.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        internal static void Press(KeyCode key)
        {
            if (sHeld.Add(key)) sPendingDown.Add(key);
        }

        internal static void Release(KeyCode key)
        {
            if (sHeld.Remove(key)) sPendingUp.Add(key);
        }

        internal static void BeginFrame()
        {
            sDown.UnionWith(sPendingDown);
            sUp.UnionWith(sPendingUp);
            sPendingDown.Clear();
            sPendingUp.Clear();
        }

        internal static void EndFrame()
        {
            sDown.Clear();
            sUp.Clear();
        }

        internal static void Clear()
        {
            sHeld.Clear();
            sDown.Clear();
            sUp.Clear();
            sPendingDown.Clear();
            sPendingUp.Clear();
            mousePosition = Vector3.zero;
            acceleration = Vector3.zero;
            touches = new Touch[0];
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
    }

    public static class Application
    {
        public static bool isMobilePlatform { get; internal set; }
        /// <summary>
        /// Unity gives a fixed folder per application; this default is a new folder in the system
        /// temp path named after the process id, so each run gets another folder.
        /// </summary>
        public static string persistentDataPath { get; internal set; } = CreateDataPath();

        private static string CreateDataPath()
        {
            string path = Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId);
            Directory.CreateDirectory(path);
            return path;
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt;
            time += dt;
        }

        internal static void Clear()
        {
            time = deltaTime = 0;
            frameCount = 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }

        public static void LogError(object message)
        {
            EngineHost.LoggedErrors.Add(Convert.ToString(message));
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception) { LogError(exception); }
    }
}
