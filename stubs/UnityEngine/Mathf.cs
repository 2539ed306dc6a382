// Unity engine stand-in: Mathf, including a smooth 2D Perlin noise in 0..1.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Float helpers that forward to System.Math or compare inline, plus a 2D gradient noise built
    /// on a shuffled 512-entry permutation table and a quintic fade curve.
    /// </summary>
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public const float Infinity = float.PositiveInfinity;

        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Tan(float f) { return (float)Math.Tan(f); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int i) { return Math.Abs(i); }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
        public static float Clamp01(float v) { return v < 0 ? 0 : v > 1 ? 1 : v; }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

        private static readonly int[] sPerm = BuildPermutation();

        private static int[] BuildPermutation()
        {
            int[] p = new int[512];
            System.Random r = new System.Random(1234);
            int[] b = new int[256];
            for (int i = 0; i < 256; i++) b[i] = i;
            for (int i = 255; i > 0; i--) { int j = r.Next(i + 1); int t = b[i]; b[i] = b[j]; b[j] = t; }
            for (int i = 0; i < 512; i++) p[i] = b[i & 255];
            return p;
        }

        private static float Mix(float a, float b, float t) { return a + (b - a) * t; }

        private static float Fade(float t) { return t * t * t * (t * (t * 6 - 15) + 10); }

        private static float Grad(int hash, float x, float y)
        {
            switch (hash & 7)
            {
                case 0: return x + y; case 1: return x - y; case 2: return -x + y; case 3: return -x - y;
                case 4: return x; case 5: return -x; case 6: return y; default: return -y;
            }
        }

        public static float PerlinNoise(float x, float y)
        {
            int xi = (int)Math.Floor(x), yi = (int)Math.Floor(y);
            float xf = x - xi, yf = y - yi;
            xi &= 255; yi &= 255;
            float u = Fade(xf), v = Fade(yf);
            int aa = sPerm[sPerm[xi] + yi], ab = sPerm[sPerm[xi] + yi + 1], ba = sPerm[sPerm[xi + 1] + yi], bb = sPerm[sPerm[xi + 1] + yi + 1];
            float n = Mix(
                Mix(Grad(aa, xf, yf), Grad(ba, xf - 1, yf), u),
                Mix(Grad(ab, xf, yf - 1), Grad(bb, xf - 1, yf - 1), u), v);
            // The result is clamped to 0..1 in this stub, unlike Unity, whose Perlin noise can
            // land slightly outside that range.
            return Clamp01(0.5f + n * 0.5f);
        }
    }
}
