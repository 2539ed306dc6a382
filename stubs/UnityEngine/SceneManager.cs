// Unity engine stand-in: SceneManager and Scene (scenes are built by host-registered builders).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string mName;

        internal Scene(string name) { mName = name; }
        public string name { get { return mName; } }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> sBuilders = new Dictionary<string, Action>();
        private static string sActive = "";

        internal static void Register(string name, Action build) { sBuilders[name] = build; }

        internal static void Clear()
        {
            sBuilders.Clear();
            sActive = "";
        }

        public static Scene GetActiveScene() { return new Scene(sActive); }

        public static void LoadScene(string sceneName)
        {
            // Old roots are destroyed and the new scene is built right away, unlike Unity, which
            // finishes LoadScene in the next frame.
            foreach (GameObject go in World.sObjects.ToArray())
            {
                if (!go.mIsAsset && !go.mDontDestroy && go.mTransform.mParent == null) World.DestroyNow(go);
            }
            sActive = sceneName;
            Action build;
            if (sBuilders.TryGetValue(sceneName, out build)) World.RunBuilder(build);
            else Debug.LogWarning("Scene '" + sceneName + "' has no registered builder.");
        }
    }
}
