// Stand-in for UnityEngine.Quaternion (the Unity engine is not on these machines).
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Quaternion : IEquatable<Quaternion>
    {
        public const float kEpsilon = 0.000001F;

        public float x;
        public float y;
        public float z;
        public float w;

        private static readonly Quaternion identityQuaternion = new Quaternion(0F, 0F, 0F, 1F);

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity
        {
            get { return identityQuaternion; }
        }

        // Degrees, each in [0, 360), in Unity's order: a rotation by z about the z axis, then by x about the x axis,
        // then by y about the y axis.
        public Vector3 eulerAngles
        {
            // Read-only in this stub. Unity's eulerAngles also has a setter.
            get { return MakePositive(ToEulerRad(this) * Mathf.Rad2Deg); }
        }

        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            float x = rotation.x * 2F;
            float y = rotation.y * 2F;
            float z = rotation.z * 2F;
            float xx = rotation.x * x;
            float yy = rotation.y * y;
            float zz = rotation.z * z;
            float xy = rotation.x * y;
            float xz = rotation.x * z;
            float yz = rotation.y * z;
            float wx = rotation.w * x;
            float wy = rotation.w * y;
            float wz = rotation.w * z;

            Vector3 res;
            res.x = (1F - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z;
            res.y = (xy + wz) * point.x + (1F - (xx + zz)) * point.y + (yz - wx) * point.z;
            res.z = (xz - wy) * point.x + (yz + wx) * point.y + (1F - (xx + yy)) * point.z;
            return res;
        }

        public static float Dot(Quaternion a, Quaternion b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        }

        // The angle in degrees between two rotations, 0..180.
        public static float Angle(Quaternion a, Quaternion b)
        {
            float dot = Math.Min(Math.Abs(Dot(a, b)), 1.0F);
            return IsEqualUsingDot(dot) ? 0.0F : (float)Math.Acos(dot) * 2.0F * Mathf.Rad2Deg;
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            return FromEulerRad(new Vector3(x, y, z) * Mathf.Deg2Rad);
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return FromEulerRad(euler * Mathf.Deg2Rad);
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float mag = axis.magnitude;
            if (mag <= 0.000001F)
                return identity;
            float halfAngle = angle * Mathf.Deg2Rad * 0.5F;
            float s = (float)Math.Sin(halfAngle) / mag;
            return new Quaternion(s * axis.x, s * axis.y, s * axis.z, (float)Math.Cos(halfAngle));
        }

        public static Quaternion LookRotation(Vector3 forward)
        {
            return LookRotation(forward, Vector3.up);
        }

        // The rotation whose z axis is forward and whose y axis is as close to upwards as it can be.
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            float mag = forward.magnitude;
            // Here the zero vector returns identity silently, whereas Unity also logs its warning.
            if (mag <= Vector3.kEpsilon)
            {
                // Unity logs "Look rotation viewing vector is zero" and returns identity.
                return identity;
            }

            Vector3 zAxis = forward / mag;
            Vector3 xAxis = Vector3.Cross(upwards, zAxis);
            float xMag = xAxis.magnitude;
            if (xMag >= Vector3.kEpsilon)
            {
                xAxis /= xMag;
                Vector3 yAxis = Vector3.Cross(zAxis, xAxis);
                if (Math.Abs(yAxis.sqrMagnitude - 1.0F) <= 0.000001F)
                {
                    return FromRotationMatrix(
                        xAxis.x, yAxis.x, zAxis.x,
                        xAxis.y, yAxis.y, zAxis.y,
                        xAxis.z, yAxis.z, zAxis.z);
                }
            }

            // forward is parallel to upwards: turn the z axis onto forward the shortest way.
            return FromToUnitVectors(Vector3.forward, zAxis);
        }

        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            float fromMag = fromDirection.magnitude;
            float toMag = toDirection.magnitude;
            if (fromMag < Vector3.kEpsilon || toMag < Vector3.kEpsilon)
                return identity;
            return FromToUnitVectors(fromDirection / fromMag, toDirection / toMag);
        }

        // The inverse of a unit quaternion: its conjugate.
        public static Quaternion Inverse(Quaternion rotation)
        {
            return new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            return LerpCore(a, b, Mathf.Clamp01(t));
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            return SlerpCore(a, b, Mathf.Clamp01(t));
        }

        public override bool Equals(object other)
        {
            return other is Quaternion && Equals((Quaternion)other);
        }

        /// <summary>
        /// Exact per-field equality, as in Unity's Equals. Unity's == operator instead treats
        /// rotations as equal when their dot product exceeds 1 - kEpsilon, but this stub declares
        /// no == operator, so code that relies on it will not compile against the stub.
        /// </summary>
        public bool Equals(Quaternion other)
        {
            return x == other.x && y == other.y && z == other.z && w == other.w;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
        }

        // The rotation of a 3x3 rotation matrix given row by row (column vectors: v' = M v), Shoemake's method.
        internal static Quaternion FromRotationMatrix(
            float m00, float m01, float m02,
            float m10, float m11, float m12,
            float m20, float m21, float m22)
        {
            Quaternion q;
            float trace = m00 + m11 + m22;
            if (trace > 0.0F)
            {
                float root = (float)Math.Sqrt(trace + 1.0F);
                q.w = 0.5F * root;
                root = 0.5F / root;
                q.x = (m21 - m12) * root;
                q.y = (m02 - m20) * root;
                q.z = (m10 - m01) * root;
            }
            else
            {
                // Build from the largest diagonal element.
                int i = 0;
                if (m11 > m00)
                    i = 1;
                if (m22 > (i == 0 ? m00 : m11))
                    i = 2;

                if (i == 0)
                {
                    float root = (float)Math.Sqrt(m00 - m11 - m22 + 1.0F);
                    q.x = 0.5F * root;
                    root = 0.5F / root;
                    q.w = (m21 - m12) * root;
                    q.y = (m10 + m01) * root;
                    q.z = (m20 + m02) * root;
                }
                else if (i == 1)
                {
                    float root = (float)Math.Sqrt(m11 - m22 - m00 + 1.0F);
                    q.y = 0.5F * root;
                    root = 0.5F / root;
                    q.w = (m02 - m20) * root;
                    q.z = (m21 + m12) * root;
                    q.x = (m01 + m10) * root;
                }
                else
                {
                    float root = (float)Math.Sqrt(m22 - m00 - m11 + 1.0F);
                    q.z = 0.5F * root;
                    root = 0.5F / root;
                    q.w = (m10 - m01) * root;
                    q.x = (m02 + m20) * root;
                    q.y = (m12 + m21) * root;
                }
            }
            return NormalizeSafe(q);
        }

        private static bool IsEqualUsingDot(float dot)
        {
            return dot > 1.0F - kEpsilon;
        }

        private static Quaternion NormalizeSafe(Quaternion q)
        {
            float mag = (float)Math.Sqrt(Dot(q, q));
            if (mag < Mathf.Epsilon)
                return identity;
            return new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
        }

        private static Quaternion FromEulerRad(Vector3 euler)
        {
            float cX = (float)Math.Cos(euler.x * 0.5F);
            float sX = (float)Math.Sin(euler.x * 0.5F);
            float cY = (float)Math.Cos(euler.y * 0.5F);
            float sY = (float)Math.Sin(euler.y * 0.5F);
            float cZ = (float)Math.Cos(euler.z * 0.5F);
            float sZ = (float)Math.Sin(euler.z * 0.5F);
            Quaternion qX = new Quaternion(sX, 0F, 0F, cX);
            Quaternion qY = new Quaternion(0F, sY, 0F, cY);
            Quaternion qZ = new Quaternion(0F, 0F, sZ, cZ);
            return (qY * qX) * qZ;
        }

        // Reads the angles off the rotation matrix R = Ry * Rx * Rz (in double precision, so that pitches near
        // +-90 keep their yaw and roll); in gimbal lock (x = +-90) z is taken as 0, as Unity does.
        private static Vector3 ToEulerRad(Quaternion q)
        {
            double qx = q.x;
            double qy = q.y;
            double qz = q.z;
            double qw = q.w;
            double norm = qx * qx + qy * qy + qz * qz + qw * qw;
            double s = norm > 0.0 ? 2.0 / norm : 0.0;

            double m00 = 1.0 - s * (qy * qy + qz * qz);
            double m01 = s * (qx * qy - qw * qz);
            double m02 = s * (qx * qz + qw * qy);
            double m10 = s * (qx * qy + qw * qz);
            double m11 = 1.0 - s * (qx * qx + qz * qz);
            double m12 = s * (qy * qz - qw * qx);
            double m22 = 1.0 - s * (qx * qx + qy * qy);

            double ex;
            double ey;
            double ez;
            double cosX = Math.Sqrt(m10 * m10 + m11 * m11);
            if (cosX > 1e-6)
            {
                ex = Math.Atan2(-m12, cosX);
                ey = Math.Atan2(m02, m22);
                ez = Math.Atan2(m10, m11);
            }
            else if (m12 < 0.0)
            {
                // Looking straight down the y axis: only y - z is known.
                ex = Math.PI * 0.5;
                ey = Math.Atan2(m01, m00);
                ez = 0.0;
            }
            else
            {
                // Only y + z is known.
                ex = -Math.PI * 0.5;
                ey = Math.Atan2(-m01, m00);
                ez = 0.0;
            }
            return new Vector3((float)ex, (float)ey, (float)ez);
        }

        private static Vector3 MakePositive(Vector3 euler)
        {
            const float negativeFlip = -0.0001F * Mathf.Rad2Deg;
            const float positiveFlip = 360.0F + negativeFlip;

            if (euler.x < negativeFlip)
                euler.x += 360.0F;
            else if (euler.x > positiveFlip)
                euler.x -= 360.0F;

            if (euler.y < negativeFlip)
                euler.y += 360.0F;
            else if (euler.y > positiveFlip)
                euler.y -= 360.0F;

            if (euler.z < negativeFlip)
                euler.z += 360.0F;
            else if (euler.z > positiveFlip)
                euler.z -= 360.0F;

            return euler;
        }

        // The shortest rotation taking the unit vector from onto the unit vector to (Moller and Hughes, as Unity does it).
        private static Quaternion FromToUnitVectors(Vector3 from, Vector3 to)
        {
            const float epsilon = 0.000001F;
            float e = Vector3.Dot(from, to);
            if (Math.Abs(e) > 1.0F - epsilon)
            {
                // Nearly parallel or opposite: reflect through the coordinate axis least aligned with from.
                float absX = Math.Abs(from.x);
                float absY = Math.Abs(from.y);
                float absZ = Math.Abs(from.z);
                Vector3 axis;
                if (absX < absY)
                    axis = absX < absZ ? Vector3.right : Vector3.forward;
                else
                    axis = absY < absZ ? Vector3.up : Vector3.forward;

                Vector3 u = axis - from;
                Vector3 v = axis - to;
                float c1 = 2.0F / Vector3.Dot(u, u);
                float c2 = 2.0F / Vector3.Dot(v, v);
                float c3 = c1 * c2 * Vector3.Dot(u, v);

                float[] m = new float[9];
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                        m[i * 3 + j] = -c1 * u[i] * u[j] - c2 * v[i] * v[j] + c3 * v[i] * u[j];
                    m[i * 3 + i] += 1.0F;
                }
                return FromRotationMatrix(m[0], m[1], m[2], m[3], m[4], m[5], m[6], m[7], m[8]);
            }

            Vector3 c = Vector3.Cross(from, to);
            float h = 1.0F / (1.0F + e);
            float hvx = h * c.x;
            float hvz = h * c.z;
            float hvxy = hvx * c.y;
            float hvxz = hvx * c.z;
            float hvyz = hvz * c.y;
            return FromRotationMatrix(
                e + hvx * c.x, hvxy - c.z, hvxz + c.y,
                hvxy + c.z, e + h * c.y * c.y, hvyz - c.x,
                hvxz - c.y, hvyz + c.x, e + hvz * c.z);
        }

        private static Quaternion LerpCore(Quaternion a, Quaternion b, float t)
        {
            Quaternion q;
            if (Dot(a, b) < 0.0F)
            {
                // b and -b are the same rotation: take the nearer one.
                q = new Quaternion(
                    a.x + t * (-b.x - a.x),
                    a.y + t * (-b.y - a.y),
                    a.z + t * (-b.z - a.z),
                    a.w + t * (-b.w - a.w));
            }
            else
            {
                q = new Quaternion(
                    a.x + t * (b.x - a.x),
                    a.y + t * (b.y - a.y),
                    a.z + t * (b.z - a.z),
                    a.w + t * (b.w - a.w));
            }
            return NormalizeSafe(q);
        }

        private static Quaternion SlerpCore(Quaternion a, Quaternion b, float t)
        {
            float dot = Dot(a, b);
            if (dot < 0.0F)
            {
                dot = -dot;
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
            }

            // Close rotations: lerp is precise enough and avoids dividing by a tiny sine.
            if (dot >= 0.95F)
                return LerpCore(a, b, t);

            float angle = (float)Math.Acos(dot);
            float sinDiv = 1.0F / (float)Math.Sin(angle);
            float sinAt = (float)Math.Sin(angle * t);
            float sinAomt = (float)Math.Sin(angle * (1.0F - t));
            return new Quaternion(
                (a.x * sinAomt + b.x * sinAt) * sinDiv,
                (a.y * sinAomt + b.y * sinAt) * sinDiv,
                (a.z * sinAomt + b.z * sinAt) * sinDiv,
                (a.w * sinAomt + b.w * sinAt) * sinDiv);
        }
    }
}
