// Unity engine stand-in: UnityEngine.Random (xorshift128, seedable with InitState).
namespace UnityEngine
{
    /// <summary>
    /// A global xorshift128 generator whose four-word state InitState derives from one seed; value,
    /// both Range overloads and onUnitSphere each draw from it.
    /// </summary>
    public static class Random
    {
        private static uint sX, sY, sZ, sW;

        static Random() { InitState(0); }

        public static void InitState(int seed)
        {
            sX = (uint)seed;
            sY = sX * 1812433253u + 1;
            sZ = sY * 1812433253u + 1;
            sW = sZ * 1812433253u + 1;
        }

        private static uint Next()
        {
            uint t = sX ^ (sX << 11);
            sX = sY; sY = sZ; sZ = sW;
            sW = sW ^ (sW >> 19) ^ t ^ (t >> 8);
            return sW;
        }

        public static float value { get { return (Next() & 0x7FFFFF) / 8388607f; } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return min + (int)(Next() % (uint)(max - min));
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), a = Range(0f, 2 * Mathf.PI), r = Mathf.Sqrt(1 - z * z);
                return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
            }
        }
    }
}
