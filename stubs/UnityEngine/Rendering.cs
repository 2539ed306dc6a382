// Unity engine stand-in: Camera, Mesh, MeshFilter, Renderer, Material, textures, Sprite and RenderSettings (data only, nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    /// <summary>
    /// Rendering types that only hold data. Mesh arrays and the mesh and material properties copy
    /// on access. Camera.main searches objects tagged MainCamera. RenderSettings starts from fixed
    /// defaults that Clear restores.
    /// </summary>
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
}

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        internal float mFieldOfView = 60;

        public float fieldOfView { get { return mFieldOfView; } set { mFieldOfView = value; } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float t = Mathf.Tan(mFieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(0.5f + 0.5f * v.x / (v.z * t * aspect), 0.5f + 0.5f * v.y / (v.z * t), v.z);
        }
    }

    public sealed class Mesh : Object
    {
        private Vector3[] mVertices = new Vector3[0];
        private Vector2[] mUv = new Vector2[0];
        private Vector2[] mUv2 = new Vector2[0];
        private Color[] mColors = new Color[0];
        private int[] mTriangles = new int[0];
        private Bounds mBounds;

        public Vector3[] vertices { get { return (Vector3[])mVertices.Clone(); } set { mVertices = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])mUv.Clone(); } set { mUv = (Vector2[])value.Clone(); } }
        public Vector2[] uv2 { get { return (Vector2[])mUv2.Clone(); } set { mUv2 = (Vector2[])value.Clone(); } }
        public Color[] colors { get { return (Color[])mColors.Clone(); } set { mColors = (Color[])value.Clone(); } }
        /// <summary>
        /// Setting triangles here neither checks indices against the vertex count nor updates
        /// bounds, unlike Unity, which validates the indices and recalculates bounds on assignment;
        /// here bounds change only through RecalculateBounds.
        /// </summary>
        public int[] triangles { get { return (int[])mTriangles.Clone(); } set { mTriangles = (int[])value.Clone(); } }
        public Bounds bounds { get { return mBounds; } }

        public void RecalculateBounds()
        {
            if (mVertices.Length == 0)
            {
                mBounds = new Bounds();
                return;
            }
            Bounds b = new Bounds(mVertices[0], Vector3.zero);
            foreach (Vector3 v in mVertices) b.Encapsulate(v);
            mBounds = b;
        }
    }

    public sealed class MeshFilter : Component
    {
        private Mesh mSharedMesh;
        [NonSerialized] private bool mOwnsMesh;

        public Mesh mesh
        {
            get
            {
                if (mSharedMesh == null || !mOwnsMesh) mSharedMesh = mSharedMesh == null ? new Mesh() : Object.Instantiate(mSharedMesh);
                mOwnsMesh = true;
                return mSharedMesh;
            }
            set { mSharedMesh = value; mOwnsMesh = true; }
        }
    }

    public class Renderer : Component
    {
        private bool mEnabled = true;
        private Material mSharedMaterial;
        [NonSerialized] private bool mOwnsMaterial;

        public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
        public Material material
        {
            get
            {
                if (mSharedMaterial != null && !mOwnsMaterial) { mSharedMaterial = Object.Instantiate(mSharedMaterial); mOwnsMaterial = true; }
                return mSharedMaterial;
            }
            set { mSharedMaterial = value; mOwnsMaterial = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Shader : Object
    {
        /// <summary>
        /// Any name yields a new shader here, unlike Unity, where Shader.Find returns null for a
        /// shader it can't find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { mName = name }; }
    }

    public class Material : Object
    {
        private Shader mShader;
        private Dictionary<string, float> mFloats = new Dictionary<string, float>();
        private Dictionary<string, Color> mColors = new Dictionary<string, Color>();

        public Material(Shader shader) { mShader = shader; }
        private Material() { }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public void SetFloat(string name, float value) { mFloats[name] = value; }
        public float GetFloat(string name) { float v; return mFloats.TryGetValue(name, out v) ? v : 0; }
        public void SetColor(string name, Color value) { mColors[name] = value; }
        public Color GetColor(string name) { Color c; return mColors.TryGetValue(name, out c) ? c : Color.white; }
    }

    public class Texture : Object
    {
        internal int mWidth;
        internal int mHeight;

        public int width { get { return mWidth; } }
        public int height { get { return mHeight; } }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { mWidth = width; mHeight = height; }
        private Texture2D() { }
    }

    public sealed class Sprite : Object { }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor;
        public static float fogDensity;
        public static Material skybox;
        public static Rendering.AmbientMode ambientMode;
        public static Color ambientSkyColor;
        public static Color ambientEquatorColor;
        public static Color ambientGroundColor;

        internal static void Clear()
        {
            fog = false;
            fogColor = new Color(0.5f, 0.5f, 0.5f, 1);
            fogDensity = 0.01f;
            skybox = null;
            ambientMode = Rendering.AmbientMode.Skybox;
            ambientSkyColor = new Color(0.212f, 0.227f, 0.259f, 1);
            ambientEquatorColor = new Color(0.114f, 0.125f, 0.133f, 1);
            ambientGroundColor = new Color(0.047f, 0.043f, 0.035f, 1);
        }

        static RenderSettings() { Clear(); }
    }
}
