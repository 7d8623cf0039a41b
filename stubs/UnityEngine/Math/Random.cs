// Stand-in for UnityEngine.Random: the engine's shared random number source.
// Range(int, int) excludes the maximum; Range(float, float) and value include both ends, as in Unity.
// The seed can be fixed with InitState / seed (a test can make a run repeatable that way).
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random ms_Random = new System.Random();
        private static int ms_iSeed;

        public static int seed
        {
            get { return ms_iSeed; }
            set { InitState(value); }
        }

        public static void InitState(int seed)
        {
            ms_iSeed = seed;
            ms_Random = new System.Random(seed);
        }

        public static int Range(int min, int max)
        {
            if (min >= max)
            {
                // Unity answers min when the range is empty.
                return min;
            }
            return ms_Random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// A float in [0, 1], both ends included.
        public static float value
        {
            get { return (float)(ms_Random.Next(0, 16777217) / 16777216.0); }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = ms_Random.NextDouble() * Math.PI * 2.0;
                double radius = Math.Sqrt(ms_Random.NextDouble());
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                double z = ms_Random.NextDouble() * 2.0 - 1.0;
                double angle = ms_Random.NextDouble() * Math.PI * 2.0;
                double r = Math.Sqrt(1.0 - z * z);
                return new Vector3((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)), (float)z);
            }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                return onUnitSphere * (float)Math.Pow(ms_Random.NextDouble(), 1.0 / 3.0);
            }
        }

        public static Quaternion rotation
        {
            get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); }
        }
    }
}
