// Stand-in for UnityEngine.RectInt (the Unity engine is not on these machines).
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct RectInt : IEquatable<RectInt>
    {
        private int m_XMin;
        private int m_YMin;
        private int m_Width;
        private int m_Height;

        /// <summary>
        /// Unity's RectInt also has a constructor that takes x, y, width and height as four ints,
        /// but this stub has only this one.
        /// </summary>
        public RectInt(Vector2Int position, Vector2Int size)
        {
            m_XMin = position.x;
            m_YMin = position.y;
            m_Width = size.x;
            m_Height = size.y;
        }

        /// <summary>
        /// Read-only in this stub, whereas Unity's x, y, width and height can also be set.
        /// </summary>
        public int x
        {
            get { return m_XMin; }
        }

        public int y
        {
            get { return m_YMin; }
        }

        public int width
        {
            get { return m_Width; }
        }

        public int height
        {
            get { return m_Height; }
        }

        public Vector2Int position
        {
            get { return new Vector2Int(m_XMin, m_YMin); }
            set
            {
                m_XMin = value.x;
                m_YMin = value.y;
            }
        }

        public Vector2Int size
        {
            get { return new Vector2Int(m_Width, m_Height); }
            set
            {
                m_Width = value.x;
                m_Height = value.y;
            }
        }

        // With a negative width or height the rect extends left or down of its position, as in Unity.
        public int xMin
        {
            get { return Math.Min(m_XMin, m_XMin + m_Width); }
        }

        public int yMin
        {
            get { return Math.Min(m_YMin, m_YMin + m_Height); }
        }

        public int xMax
        {
            get { return Math.Max(m_XMin, m_XMin + m_Width); }
        }

        public int yMax
        {
            get { return Math.Max(m_YMin, m_YMin + m_Height); }
        }

        // Shrinks this rect to lie inside bounds.
        public void ClampToBounds(RectInt bounds)
        {
            position = new Vector2Int(
                Math.Max(Math.Min(bounds.xMax, position.x), bounds.xMin),
                Math.Max(Math.Min(bounds.yMax, position.y), bounds.yMin));
            size = new Vector2Int(
                Math.Min(bounds.xMax - position.x, size.x),
                Math.Min(bounds.yMax - position.y, size.y));
        }

        // The max edges are exclusive.
        public bool Contains(Vector2Int position)
        {
            return position.x >= xMin && position.y >= yMin && position.x < xMax && position.y < yMax;
        }

        public override bool Equals(object other)
        {
            return other is RectInt && Equals((RectInt)other);
        }

        public bool Equals(RectInt other)
        {
            return m_XMin == other.m_XMin && m_YMin == other.m_YMin && m_Width == other.m_Width && m_Height == other.m_Height;
        }

        public override int GetHashCode()
        {
            return m_XMin.GetHashCode() ^ (m_Width.GetHashCode() << 2) ^ (m_YMin.GetHashCode() >> 2) ^ (m_Height.GetHashCode() >> 1);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0}, y:{1}, width:{2}, height:{3})", x, y, width, height);
        }
    }
}
