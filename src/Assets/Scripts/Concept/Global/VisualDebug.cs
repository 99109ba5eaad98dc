/*
 * Holds process-wide debug ray settings in static fields shared by all callers: whether rays are
 * drawn and how long they last, both set through the two properties.
 */
using UnityEngine;

namespace Brarorix.Concept.Global
{
    public static class VisualDebug
    {
        private const string DrawdRaysKey = "DrawDebugRays";
        private const string LifeTimeKey = "DebugRaysLifeTime";

        private static bool inited;
        private static bool isDrawRays;
        private static float raysLifeTime;

        public static bool IsDrawRays
        {
            get => isDrawRays;
            set => isDrawRays = value;
        }

        public static float RaysLifeTime
        {
            get => raysLifeTime;
            set => raysLifeTime = value;
        }

        public static void InitParametrs()
        {
            // After the first call sets inited, later calls return immediately.
            if (inited) return;
            inited = true;
        }

        public static void DrawRay(Vector3 origin, Vector3 direction, Color color)
        {
        }

        public static void DrawCross(Vector3 origin, float size, Color color)
        {
        }
    }
}
