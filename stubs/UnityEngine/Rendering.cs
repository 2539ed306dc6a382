// Unity engine stand-in: Camera, Mesh, MeshFilter, Renderer, Material, textures, Sprite and RenderSettings (data only, nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
}

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        internal float mFieldOfView = 60;
        internal float mNearClipPlane = 0.3f;
        internal float mFarClipPlane = 1000;

        public float fieldOfView { get { return mFieldOfView; } set { mFieldOfView = value; } }
        public float nearClipPlane { get { return mNearClipPlane; } set { mNearClipPlane = value; } }
        public float farClipPlane { get { return mFarClipPlane; } set { mFarClipPlane = value; } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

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

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float t = Mathf.Tan(mFieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 v = new Vector3((position.x - 0.5f) * 2 * t * aspect * position.z, (position.y - 0.5f) * 2 * t * position.z, position.z);
            return transform.position + transform.rotation * v;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
        }
    }

    public sealed class Mesh : Object
    {
        private Vector3[] mVertices = new Vector3[0];
        private Vector2[] mUv = new Vector2[0];
        private Vector2[] mUv2 = new Vector2[0];
        private Color[] mColors = new Color[0];
        private Vector3[] mNormals = new Vector3[0];
        private int[] mTriangles = new int[0];
        private Bounds mBounds;

        public Vector3[] vertices { get { return (Vector3[])mVertices.Clone(); } set { mVertices = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])mUv.Clone(); } set { mUv = (Vector2[])value.Clone(); } }
        public Vector2[] uv2 { get { return (Vector2[])mUv2.Clone(); } set { mUv2 = (Vector2[])value.Clone(); } }
        public Color[] colors { get { return (Color[])mColors.Clone(); } set { mColors = (Color[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])mNormals.Clone(); } set { mNormals = (Vector3[])value.Clone(); } }
        public int[] triangles { get { return (int[])mTriangles.Clone(); } set { mTriangles = (int[])value.Clone(); } }
        public int vertexCount { get { return mVertices.Length; } }
        public Bounds bounds { get { return mBounds; } set { mBounds = value; } }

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

        public void MarkDynamic() { }

        public void Clear()
        {
            mVertices = new Vector3[0];
            mUv = new Vector2[0];
            mUv2 = new Vector2[0];
            mColors = new Color[0];
            mNormals = new Vector3[0];
            mTriangles = new int[0];
        }
    }

    public sealed class MeshFilter : Component
    {
        private Mesh mSharedMesh;
        [NonSerialized] private bool mOwnsMesh;

        public Mesh sharedMesh { get { return mSharedMesh; } set { mSharedMesh = value; mOwnsMesh = false; } }

        public Mesh mesh
        {
            get
            {
                if (mSharedMesh == null) { mSharedMesh = new Mesh(); mOwnsMesh = true; }
                else if (!mOwnsMesh) { mSharedMesh = Object.Instantiate(mSharedMesh); mOwnsMesh = true; }
                return mSharedMesh;
            }
            set { sharedMesh = value; mOwnsMesh = true; }
        }
    }

    public class Renderer : Component
    {
        private bool mEnabled = true;
        private Material mSharedMaterial;
        [NonSerialized] private bool mOwnsMaterial;

        public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
        public Material sharedMaterial { get { return mSharedMaterial; } set { mSharedMaterial = value; mOwnsMaterial = false; } }

        public Material material
        {
            get
            {
                if (mSharedMaterial != null && !mOwnsMaterial) { mSharedMaterial = Object.Instantiate(mSharedMaterial); mOwnsMaterial = true; }
                return mSharedMaterial;
            }
            set { sharedMaterial = value; mOwnsMaterial = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { mName = name }; }
    }

    public class Material : Object
    {
        private Shader mShader;
        private Dictionary<string, float> mFloats = new Dictionary<string, float>();
        private Dictionary<string, Color> mColors = new Dictionary<string, Color>();

        public Material(Shader shader) { mShader = shader; }
        public Material(Material source)
        {
            mName = source.mName;
            mShader = source.mShader;
            mFloats = new Dictionary<string, float>(source.mFloats);
            mColors = new Dictionary<string, Color>(source.mColors);
        }
        private Material() { }

        public Shader shader { get { return mShader; } set { mShader = value; } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public void SetFloat(string name, float value) { mFloats[name] = value; }
        public float GetFloat(string name) { float v; return mFloats.TryGetValue(name, out v) ? v : 0; }
        public void SetColor(string name, Color value) { mColors[name] = value; }
        public Color GetColor(string name) { Color c; return mColors.TryGetValue(name, out c) ? c : Color.white; }
        public bool HasProperty(string name) { return mFloats.ContainsKey(name) || mColors.ContainsKey(name); }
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

    public sealed class Sprite : Object
    {
        private Texture2D mTexture;
        private Rect mRect;

        public Texture2D texture { get { return mTexture; } }
        public Rect rect { get { return mRect; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { mTexture = texture, mRect = rect, mName = texture == null ? "" : texture.name };
        }
    }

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
        public static Color ambientLight;

        internal static void Clear()
        {
            fog = false;
            fogColor = new Color(0.5f, 0.5f, 0.5f, 1);
            fogDensity = 0.01f;
            skybox = null;
            ambientMode = Rendering.AmbientMode.Skybox;
            ambientSkyColor = ambientLight = new Color(0.212f, 0.227f, 0.259f, 1);
            ambientEquatorColor = new Color(0.114f, 0.125f, 0.133f, 1);
            ambientGroundColor = new Color(0.047f, 0.043f, 0.035f, 1);
        }

        static RenderSettings() { Clear(); }
    }
}
