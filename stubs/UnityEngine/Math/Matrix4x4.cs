// Stand-in for UnityEngine.Matrix4x4 (the Unity engine is not on these machines).
using System;
using System.Globalization;

namespace UnityEngine
{
    // Column vectors, as in Unity: a point p is transformed as M * p; field mRC is row R, column C.
    [Serializable]
    public struct Matrix4x4 : IEquatable<Matrix4x4>
    {
        public float m00;
        public float m10;
        public float m20;
        public float m30;

        public float m01;
        public float m11;
        public float m21;
        public float m31;

        public float m02;
        public float m12;
        public float m22;
        public float m32;

        public float m03;
        public float m13;
        public float m23;
        public float m33;

        // The general inverse by cofactors; all zeros when the matrix is singular, as in Unity.
        public Matrix4x4 inverse
        {
            get
            {
                double a00 = m00, a01 = m01, a02 = m02, a03 = m03;
                double a10 = m10, a11 = m11, a12 = m12, a13 = m13;
                double a20 = m20, a21 = m21, a22 = m22, a23 = m23;
                double a30 = m30, a31 = m31, a32 = m32, a33 = m33;

                double b00 = a00 * a11 - a01 * a10;
                double b01 = a00 * a12 - a02 * a10;
                double b02 = a00 * a13 - a03 * a10;
                double b03 = a01 * a12 - a02 * a11;
                double b04 = a01 * a13 - a03 * a11;
                double b05 = a02 * a13 - a03 * a12;
                double b06 = a20 * a31 - a21 * a30;
                double b07 = a20 * a32 - a22 * a30;
                double b08 = a20 * a33 - a23 * a30;
                double b09 = a21 * a32 - a22 * a31;
                double b10 = a21 * a33 - a23 * a31;
                double b11 = a22 * a33 - a23 * a32;

                double det = b00 * b11 - b01 * b10 + b02 * b09 + b03 * b08 - b04 * b07 + b05 * b06;
                if (det == 0.0 || double.IsNaN(det) || double.IsInfinity(det))
                    return new Matrix4x4();
                double invDet = 1.0 / det;

                Matrix4x4 r;
                r.m00 = (float)((a11 * b11 - a12 * b10 + a13 * b09) * invDet);
                r.m01 = (float)((-a01 * b11 + a02 * b10 - a03 * b09) * invDet);
                r.m02 = (float)((a31 * b05 - a32 * b04 + a33 * b03) * invDet);
                r.m03 = (float)((-a21 * b05 + a22 * b04 - a23 * b03) * invDet);
                r.m10 = (float)((-a10 * b11 + a12 * b08 - a13 * b07) * invDet);
                r.m11 = (float)((a00 * b11 - a02 * b08 + a03 * b07) * invDet);
                r.m12 = (float)((-a30 * b05 + a32 * b02 - a33 * b01) * invDet);
                r.m13 = (float)((a20 * b05 - a22 * b02 + a23 * b01) * invDet);
                r.m20 = (float)((a10 * b10 - a11 * b08 + a13 * b06) * invDet);
                r.m21 = (float)((-a00 * b10 + a01 * b08 - a03 * b06) * invDet);
                r.m22 = (float)((a30 * b04 - a31 * b02 + a33 * b00) * invDet);
                r.m23 = (float)((-a20 * b04 + a21 * b02 - a23 * b00) * invDet);
                r.m30 = (float)((-a10 * b09 + a11 * b07 - a12 * b06) * invDet);
                r.m31 = (float)((a00 * b09 - a01 * b07 + a02 * b06) * invDet);
                r.m32 = (float)((-a30 * b03 + a31 * b01 - a32 * b00) * invDet);
                r.m33 = (float)((a20 * b03 - a21 * b01 + a22 * b00) * invDet);
                return r;
            }
        }

        /// <summary>
        /// Unity also has a [row, column] indexer; this stub has none, so single elements are read
        /// through the mRC fields or a column from here.
        /// </summary>
        public Vector4 GetColumn(int index)
        {
            switch (index)
            {
                case 0: return new Vector4(m00, m10, m20, m30);
                case 1: return new Vector4(m01, m11, m21, m31);
                case 2: return new Vector4(m02, m12, m22, m32);
                case 3: return new Vector4(m03, m13, m23, m33);
                default: throw new IndexOutOfRangeException("Invalid column index!");
            }
        }

        // Transforms a position by an affine matrix (the bottom row is ignored).
        public Vector3 MultiplyPoint3x4(Vector3 point)
        {
            Vector3 res;
            res.x = m00 * point.x + m01 * point.y + m02 * point.z + m03;
            res.y = m10 * point.x + m11 * point.y + m12 * point.z + m13;
            res.z = m20 * point.x + m21 * point.y + m22 * point.z + m23;
            return res;
        }

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            // The columns are the rotated axes, scaled, and the position.
            Vector3 right = q * Vector3.right * s.x;
            Vector3 up = q * Vector3.up * s.y;
            Vector3 forward = q * Vector3.forward * s.z;

            Matrix4x4 m;
            m.m00 = right.x;
            m.m10 = right.y;
            m.m20 = right.z;
            m.m30 = 0F;

            m.m01 = up.x;
            m.m11 = up.y;
            m.m21 = up.z;
            m.m31 = 0F;

            m.m02 = forward.x;
            m.m12 = forward.y;
            m.m22 = forward.z;
            m.m32 = 0F;

            m.m03 = pos.x;
            m.m13 = pos.y;
            m.m23 = pos.z;
            m.m33 = 1F;
            return m;
        }

        public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
        {
            Matrix4x4 res;
            res.m00 = lhs.m00 * rhs.m00 + lhs.m01 * rhs.m10 + lhs.m02 * rhs.m20 + lhs.m03 * rhs.m30;
            res.m01 = lhs.m00 * rhs.m01 + lhs.m01 * rhs.m11 + lhs.m02 * rhs.m21 + lhs.m03 * rhs.m31;
            res.m02 = lhs.m00 * rhs.m02 + lhs.m01 * rhs.m12 + lhs.m02 * rhs.m22 + lhs.m03 * rhs.m32;
            res.m03 = lhs.m00 * rhs.m03 + lhs.m01 * rhs.m13 + lhs.m02 * rhs.m23 + lhs.m03 * rhs.m33;

            res.m10 = lhs.m10 * rhs.m00 + lhs.m11 * rhs.m10 + lhs.m12 * rhs.m20 + lhs.m13 * rhs.m30;
            res.m11 = lhs.m10 * rhs.m01 + lhs.m11 * rhs.m11 + lhs.m12 * rhs.m21 + lhs.m13 * rhs.m31;
            res.m12 = lhs.m10 * rhs.m02 + lhs.m11 * rhs.m12 + lhs.m12 * rhs.m22 + lhs.m13 * rhs.m32;
            res.m13 = lhs.m10 * rhs.m03 + lhs.m11 * rhs.m13 + lhs.m12 * rhs.m23 + lhs.m13 * rhs.m33;

            res.m20 = lhs.m20 * rhs.m00 + lhs.m21 * rhs.m10 + lhs.m22 * rhs.m20 + lhs.m23 * rhs.m30;
            res.m21 = lhs.m20 * rhs.m01 + lhs.m21 * rhs.m11 + lhs.m22 * rhs.m21 + lhs.m23 * rhs.m31;
            res.m22 = lhs.m20 * rhs.m02 + lhs.m21 * rhs.m12 + lhs.m22 * rhs.m22 + lhs.m23 * rhs.m32;
            res.m23 = lhs.m20 * rhs.m03 + lhs.m21 * rhs.m13 + lhs.m22 * rhs.m23 + lhs.m23 * rhs.m33;

            res.m30 = lhs.m30 * rhs.m00 + lhs.m31 * rhs.m10 + lhs.m32 * rhs.m20 + lhs.m33 * rhs.m30;
            res.m31 = lhs.m30 * rhs.m01 + lhs.m31 * rhs.m11 + lhs.m32 * rhs.m21 + lhs.m33 * rhs.m31;
            res.m32 = lhs.m30 * rhs.m02 + lhs.m31 * rhs.m12 + lhs.m32 * rhs.m22 + lhs.m33 * rhs.m32;
            res.m33 = lhs.m30 * rhs.m03 + lhs.m31 * rhs.m13 + lhs.m32 * rhs.m23 + lhs.m33 * rhs.m33;
            return res;
        }

        public override bool Equals(object other)
        {
            return other is Matrix4x4 && Equals((Matrix4x4)other);
        }

        public bool Equals(Matrix4x4 other)
        {
            return GetColumn(0).Equals(other.GetColumn(0))
                && GetColumn(1).Equals(other.GetColumn(1))
                && GetColumn(2).Equals(other.GetColumn(2))
                && GetColumn(3).Equals(other.GetColumn(3));
        }

        public override int GetHashCode()
        {
            return GetColumn(0).GetHashCode() ^ (GetColumn(1).GetHashCode() << 2) ^ (GetColumn(2).GetHashCode() >> 2) ^ (GetColumn(3).GetHashCode() >> 1);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture,
                "{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n{4:F5}\t{5:F5}\t{6:F5}\t{7:F5}\n{8:F5}\t{9:F5}\t{10:F5}\t{11:F5}\n{12:F5}\t{13:F5}\t{14:F5}\t{15:F5}\n",
                m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33);
        }
    }
}
