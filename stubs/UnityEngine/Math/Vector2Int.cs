// Stand-in for UnityEngine.Vector2Int (the Unity engine is not on these machines).
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2Int : IEquatable<Vector2Int>
    {
        [SerializeField]
        private int m_X;
        [SerializeField]
        private int m_Y;

        private static readonly Vector2Int zeroVector = new Vector2Int(0, 0);
        private static readonly Vector2Int upVector = new Vector2Int(0, 1);
        private static readonly Vector2Int downVector = new Vector2Int(0, -1);
        private static readonly Vector2Int leftVector = new Vector2Int(-1, 0);
        private static readonly Vector2Int rightVector = new Vector2Int(1, 0);

        public Vector2Int(int x, int y)
        {
            m_X = x;
            m_Y = y;
        }

        /// <summary>
        /// Read-only in this stub, whereas Unity's x and y also have setters.
        /// </summary>
        public int x
        {
            get { return m_X; }
        }

        public int y
        {
            get { return m_Y; }
        }

        public static Vector2Int zero { get { return zeroVector; } }
        public static Vector2Int up { get { return upVector; } }
        public static Vector2Int down { get { return downVector; } }
        public static Vector2Int left { get { return leftVector; } }
        public static Vector2Int right { get { return rightVector; } }

        public static Vector2Int operator +(Vector2Int a, Vector2Int b)
        {
            return new Vector2Int(a.x + b.x, a.y + b.y);
        }

        public static Vector2Int operator -(Vector2Int a, Vector2Int b)
        {
            return new Vector2Int(a.x - b.x, a.y - b.y);
        }

        public static Vector2Int operator *(Vector2Int a, int b)
        {
            return new Vector2Int(a.x * b, a.y * b);
        }

        public override bool Equals(object other)
        {
            return other is Vector2Int && Equals((Vector2Int)other);
        }

        /// <summary>
        /// Unity's Vector2Int also defines == and !=. This stub has neither, so == on two values
        /// does not compile here.
        /// </summary>
        public bool Equals(Vector2Int other)
        {
            return x == other.x && y == other.y;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0}, {1})", x, y);
        }
    }
}
