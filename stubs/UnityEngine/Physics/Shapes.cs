// Stand-in for the geometry of Unity's physics engine (the Unity engine is not on these machines): rays, closest
// points and overlaps of the plain collider shapes in world space, an oriented box and a sphere. Not a Unity API.
namespace UnityEngine
{
    /// <summary>A box in world space: its center, its rotation and its half size along its own axes.</summary>
    internal struct OrientedBox
    {
        public Vector3 Center;
        public Quaternion Rotation;
        public Vector3 HalfExtents;

        public OrientedBox(Vector3 center, Quaternion rotation, Vector3 halfExtents)
        {
            Center = center;
            Rotation = rotation;
            HalfExtents = halfExtents;
        }

        public Vector3 Axis(int index)
        {
            return Rotation * (index == 0 ? Vector3.right : index == 1 ? Vector3.up : Vector3.forward);
        }

        public Vector3 ToLocal(Vector3 point)
        {
            return Quaternion.Inverse(Rotation) * (point - Center);
        }

        public Bounds Bounds
        {
            get
            {
                Vector3 extents = Vector3.zero;
                for (int i = 0; i < 3; i++)
                {
                    Vector3 axis = Axis(i) * HalfExtents[i];
                    extents += new Vector3(Mathf.Abs(axis.x), Mathf.Abs(axis.y), Mathf.Abs(axis.z));
                }
                return new Bounds(Center, extents * 2f);
            }
        }
    }

    internal static class Shapes
    {
        private const float Parallel = 1e-6f;

        public static bool RaySphere(Ray ray, Vector3 center, float radius, float maxDistance, out float distance)
        {
            distance = 0f;
            Vector3 offset = ray.origin - center;
            float squaredOffset = offset.sqrMagnitude;
            if (squaredOffset < radius * radius)
                return false;
            float along = Vector3.Dot(offset, ray.direction);
            float discriminant = along * along - (squaredOffset - radius * radius);
            if (discriminant < 0f)
                return false;
            float entry = -along - Mathf.Sqrt(discriminant);
            if (entry < 0f || entry > maxDistance)
                return false;
            distance = entry;
            return true;
        }

        public static bool RayBox(Ray ray, OrientedBox box, float maxDistance, out float distance)
        {
            distance = 0f;
            Vector3 origin = box.ToLocal(ray.origin);
            Vector3 direction = Quaternion.Inverse(box.Rotation) * ray.direction;
            Vector3 half = box.HalfExtents;
            if (Mathf.Abs(origin.x) < half.x && Mathf.Abs(origin.y) < half.y && Mathf.Abs(origin.z) < half.z)
                return false;

            float entry = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            int entryAxis = -1;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Mathf.Abs(direction[axis]) < Parallel)
                {
                    if (Mathf.Abs(origin[axis]) > half[axis])
                        return false;
                    continue;
                }
                float near = (-half[axis] - origin[axis]) / direction[axis];
                float far = (half[axis] - origin[axis]) / direction[axis];
                if (near > far)
                {
                    float swap = near;
                    near = far;
                    far = swap;
                }
                if (near > entry)
                {
                    entry = near;
                    entryAxis = axis;
                }
                exit = Mathf.Min(exit, far);
            }
            if (entryAxis < 0 || entry > exit || entry < 0f || entry > maxDistance)
                return false;
            distance = entry;
            return true;
        }

        public static Vector3 ClosestPointOnBox(OrientedBox box, Vector3 point)
        {
            Vector3 local = box.ToLocal(point);
            Vector3 half = box.HalfExtents;
            Vector3 clamped = new Vector3(
                Mathf.Clamp(local.x, -half.x, half.x),
                Mathf.Clamp(local.y, -half.y, half.y),
                Mathf.Clamp(local.z, -half.z, half.z));
            return clamped == local ? point : box.Center + box.Rotation * clamped;
        }

        public static Vector3 ClosestPointOnSphere(Vector3 center, float radius, Vector3 point)
        {
            Vector3 offset = point - center;
            if (offset.sqrMagnitude <= radius * radius)
                return point;
            return center + offset.normalized * radius;
        }

        public static bool SphereSphere(Vector3 centerA, float radiusA, Vector3 centerB, float radiusB)
        {
            float reach = radiusA + radiusB;
            return (centerA - centerB).sqrMagnitude <= reach * reach;
        }

        public static bool BoxSphere(OrientedBox box, Vector3 center, float radius)
        {
            return (ClosestPointOnBox(box, center) - center).sqrMagnitude <= radius * radius;
        }

        /// <summary>The separating axis test of two oriented boxes (the 3 + 3 face axes and the 9 edge axes).</summary>
        public static bool BoxBox(OrientedBox a, OrientedBox b)
        {
            Vector3[] axesA = { a.Axis(0), a.Axis(1), a.Axis(2) };
            Vector3[] axesB = { b.Axis(0), b.Axis(1), b.Axis(2) };
            float[,] rotation = new float[3, 3];
            float[,] absolute = new float[3, 3];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                {
                    rotation[i, j] = Vector3.Dot(axesA[i], axesB[j]);
                    absolute[i, j] = Mathf.Abs(rotation[i, j]) + Parallel;
                }
            Vector3 offset = b.Center - a.Center;
            float[] t = { Vector3.Dot(offset, axesA[0]), Vector3.Dot(offset, axesA[1]), Vector3.Dot(offset, axesA[2]) };
            Vector3 ha = a.HalfExtents;
            Vector3 hb = b.HalfExtents;

            for (int i = 0; i < 3; i++)
            {
                float reach = ha[i] + hb[0] * absolute[i, 0] + hb[1] * absolute[i, 1] + hb[2] * absolute[i, 2];
                if (Mathf.Abs(t[i]) > reach)
                    return false;
            }
            for (int j = 0; j < 3; j++)
            {
                float reach = ha[0] * absolute[0, j] + ha[1] * absolute[1, j] + ha[2] * absolute[2, j] + hb[j];
                if (Mathf.Abs(t[0] * rotation[0, j] + t[1] * rotation[1, j] + t[2] * rotation[2, j]) > reach)
                    return false;
            }
            for (int i = 0; i < 3; i++)
            {
                int i1 = (i + 1) % 3;
                int i2 = (i + 2) % 3;
                for (int j = 0; j < 3; j++)
                {
                    int j1 = (j + 1) % 3;
                    int j2 = (j + 2) % 3;
                    float reachA = ha[i1] * absolute[i2, j] + ha[i2] * absolute[i1, j];
                    float reachB = hb[j1] * absolute[i, j2] + hb[j2] * absolute[i, j1];
                    float distance = Mathf.Abs(t[i2] * rotation[i1, j] - t[i1] * rotation[i2, j]);
                    if (distance > reachA + reachB)
                        return false;
                }
            }
            return true;
        }
    }
}
