// Stand-in for UnityEngine.Random (the Unity engine is not on these machines).
using System;

namespace UnityEngine
{
    // One generator for the whole game, seeded with a fixed default so that runs repeat; InitState reseeds it.
    public static class Random
    {
        private const int DefaultSeed = 0;
        private const int ValueSteps = 1 << 24;

        private static System.Random generator = new System.Random(DefaultSeed);

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        // In [0, 1], both ends included.
        public static float value
        {
            get { return generator.Next(0, ValueSteps + 1) / (float)ValueSteps; }
        }

        // A point inside the circle of radius 1, uniformly.
        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = value * 2F * Mathf.PI;
                float radius = (float)Math.Sqrt(value);
                return new Vector2(radius * (float)Math.Cos(angle), radius * (float)Math.Sin(angle));
            }
        }

        // A point on the sphere of radius 1, uniformly.
        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1F, 1F);
                float angle = value * 2F * Mathf.PI;
                float radius = (float)Math.Sqrt(Math.Max(0F, 1F - z * z));
                return new Vector3(radius * (float)Math.Cos(angle), radius * (float)Math.Sin(angle), z);
            }
        }

        // A point inside the sphere of radius 1, uniformly.
        public static Vector3 insideUnitSphere
        {
            get { return onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0); }
        }

        // In [minInclusive, maxInclusive]; the bounds may come in either order.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // In [minInclusive, maxExclusive); minInclusive when both are equal; in (maxExclusive, minInclusive]
        // when maxExclusive is the smaller, as in Unity.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive)
                return minInclusive;
            if (minInclusive < maxExclusive)
                return generator.Next(minInclusive, maxExclusive);
            int drawn = generator.Next(maxExclusive, minInclusive);
            return (int)((long)maxExclusive + minInclusive - drawn);
        }
    }
}
