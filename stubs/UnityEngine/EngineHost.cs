// Unity engine stand-in: the host API (not Unity's) that runs frames, sets input and registers assets and scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static bool CreatingAssets;
        public static readonly List<string> LoggedErrors = new List<string>();

        public static void Reset()
        {
            World.Clear();
            Resources.Clear();
            SceneManagement.SceneManager.Clear();
            Input.Clear();
            Time.Clear();
            RenderSettings.Clear();
            Random.InitState(0);
            Screen.width = 1920;
            Screen.height = 1080;
            Application.isMobilePlatform = false;
            CreatingAssets = false;
            LoggedErrors.Clear();
            PhotonNetwork.Reset();
            InAppManager.Instance.SetConfirmPurchases(false);
            AnalyticsManager.Instance.Events.Clear();
        }

        public static void RunFrame(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            World.RunFrame();
            Input.EndFrame();
        }

        public static void RunFrames(int n, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < n; i++) RunFrame(deltaTime);
        }

        public static void RegisterResource(string path, Object asset) { Resources.Register(path, asset); }

        public static void RegisterScene(string name, Action build) { SceneManagement.SceneManager.Register(name, build); }

        public static void Set(object target, string field, object value)
        {
            FieldInfo f = FindField(target.GetType(), field);
            if (value != null && !f.FieldType.IsInstanceOfType(value) && value is IConvertible)
            {
                value = f.FieldType.IsEnum ? Enum.ToObject(f.FieldType, value) : Convert.ChangeType(value, f.FieldType);
            }
            f.SetValue(target, value);
        }

        public static T Get<T>(object target, string field) { return (T)FindField(target.GetType(), field).GetValue(target); }

        private static FieldInfo FindField(Type type, string field)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            throw new MissingFieldException(type.Name, field);
        }

        public static void PressKey(KeyCode key) { Input.Press(key); }
        public static void ReleaseKey(KeyCode key) { Input.Release(key); }
        public static void SetMouseButton(int button, bool pressed) { if (pressed) Input.Press(KeyCode.Mouse0 + button); else Input.Release(KeyCode.Mouse0 + button); }
        public static void SetMousePosition(Vector3 position) { Input.mousePosition = position; }
        public static void SetTouches(params Touch[] touches) { Input.touches = touches ?? new Touch[0]; }
        public static void SetAcceleration(Vector3 acceleration) { Input.acceleration = acceleration; }
        public static void SetMobile(bool mobile) { Application.isMobilePlatform = mobile; }
        public static void SetPersistentDataPath(string path) { Directory.CreateDirectory(path); Application.persistentDataPath = path; }
    }
}
