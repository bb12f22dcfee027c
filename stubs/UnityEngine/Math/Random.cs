// Engine stand-in for UnityEngine.Random (xorshift128 generator).
using System;

namespace UnityEngine
{
    public sealed class Random
    {
        private static int s_Seed;
        private static uint s_X, s_Y, s_Z, s_W;

        static Random() { seed = Environment.TickCount; }

        public static int seed
        {
            get { return s_Seed; }
            set
            {
                s_Seed = value;
                s_X = (uint)value;
                s_Y = s_X * 1812433253u + 1u;
                s_Z = s_Y * 1812433253u + 1u;
                s_W = s_Z * 1812433253u + 1u;
            }
        }

        private static uint Next()
        {
            uint t = s_X ^ (s_X << 11);
            s_X = s_Y; s_Y = s_Z; s_Z = s_W;
            s_W = (s_W ^ (s_W >> 19)) ^ (t ^ (t >> 8));
            return s_W;
        }

        // Uniform in [0, 1], both ends included.
        public static float value { get { return (Next() & 0x007FFFFFu) * (1f / 8388607f); } }

        // Both ends included.
        public static float Range(float min, float max)
        {
            float t = value;
            return min + (max - min) * t;
        }

        // min included, max excluded; if min > max the result lies in (max, min]; if equal, min.
        public static int Range(int min, int max)
        {
            if (min < max) return (int)((long)min + Next() % (uint)((long)max - min));
            if (min > max) return (int)((long)min - Next() % (uint)((long)min - max));
            return min;
        }
    }
}
