// Unity engine stand-in: Resources (host-registered assets, then files under the output's Resources folder) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string mText;

        public TextAsset(string text) { mText = text; }
        public string text { get { return mText; } }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> sRegistered = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();

        private static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        internal static void Clear()
        {
            sRegistered.Clear();
            sLoaded.Clear();
        }

        internal static void Register(string path, Object asset) { sRegistered[path] = asset; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            Object o;
            if (sRegistered.TryGetValue(path, out o)) return Fit(o, type);
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
            {
                o = Fit(LoadFile(file, type), type);
                if (o != null) return o;
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            string prefix = path.TrimEnd('/');
            foreach (KeyValuePair<string, Object> e in sRegistered)
            {
                if (prefix.Length == 0 || e.Key.StartsWith(prefix + "/"))
                {
                    T t = Fit(e.Value, typeof(T)) as T;
                    if (t != null) list.Add(t);
                }
            }
            string dir = Path.Combine(Root, prefix);
            if (Directory.Exists(dir))
            {
                string[] files = Directory.GetFiles(dir, "*.*", SearchOption.AllDirectories);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string file in files)
                {
                    T t = Fit(LoadFile(file, typeof(T)), typeof(T)) as T;
                    if (t != null) list.Add(t);
                }
            }
            return list.ToArray();
        }

        private static Object Fit(Object o, Type type)
        {
            if (o == null || type.IsInstanceOfType(o)) return o;
            GameObject go = o is Component ? ((Component)o).gameObject : o as GameObject;
            if (go == null) return null;
            return type == typeof(GameObject) ? go : typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
        }

        private static Object LoadFile(string file, Type type)
        {
            string key = file + "|" + (type == typeof(Sprite) ? "sprite" : "");
            Object o;
            if (sLoaded.TryGetValue(key, out o)) return o;
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".txt":
                    o = new TextAsset(File.ReadAllText(file));
                    break;
                case ".wav": case ".ogg":
                    // A .ogg file fails the RIFF/WAVE header check in WavLength, so its clip gets
                    // length 0, unlike Unity, which gives every imported clip its real length.
                    o = new AudioClip { mLength = WavLength(file) };
                    break;
                case ".png":
                    // No pixel data is read: the texture is built as Texture2D(0, 0) and the
                    // sprite is empty, whereas Unity gives the imported image's real size and
                    // pixels.
                    o = type == typeof(Sprite) ? (Object)new Sprite() : new Texture2D(0, 0);
                    break;
                default:
                    return null;
            }
            o.mName = name;
            sLoaded[key] = o;
            return o;
        }

        private static float WavLength(string file)
        {
            byte[] b = File.ReadAllBytes(file);
            if (b.Length < 44 || b[0] != 'R' || b[8] != 'W') return 0;
            int byteRate = BitConverter.ToInt32(b, 28);
            return byteRate > 0 ? (b.Length - 44) / (float)byteRate : 0;
        }
    }
}
