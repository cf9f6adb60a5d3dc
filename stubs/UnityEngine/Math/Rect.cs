// Stand-in for UnityEngine's Rect (the engine is not here).
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public partial struct Rect : IEquatable<Rect>, IFormattable
    {
        [SerializeField] private float m_XMin;
        [SerializeField] private float m_YMin;
        [SerializeField] private float m_Width;
        [SerializeField] private float m_Height;

        public Rect(float x, float y, float width, float height)
        {
            m_XMin = x; m_YMin = y; m_Width = width; m_Height = height;
        }

        public Rect(Vector2 position, Vector2 size)
        {
            m_XMin = position.x; m_YMin = position.y; m_Width = size.x; m_Height = size.y;
        }

        public Rect(Rect source)
        {
            m_XMin = source.m_XMin; m_YMin = source.m_YMin; m_Width = source.m_Width; m_Height = source.m_Height;
        }

        public static Rect zero { get { return new Rect(0f, 0f, 0f, 0f); } }

        public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax)
        {
            return new Rect(xmin, ymin, xmax - xmin, ymax - ymin);
        }

        public void Set(float x, float y, float width, float height)
        {
            m_XMin = x; m_YMin = y; m_Width = width; m_Height = height;
        }

        public float x { get { return m_XMin; } set { m_XMin = value; } }
        public float y { get { return m_YMin; } set { m_YMin = value; } }
        public float width { get { return m_Width; } set { m_Width = value; } }
        public float height { get { return m_Height; } set { m_Height = value; } }

        public Vector2 position
        {
            get { return new Vector2(m_XMin, m_YMin); }
            set { m_XMin = value.x; m_YMin = value.y; }
        }

        public Vector2 center
        {
            get { return position + size * 0.5f; }
            set { position = value - size * 0.5f; }
        }

        public Vector2 min
        {
            get { return new Vector2(xMin, yMin); }
            set { xMin = value.x; yMin = value.y; }
        }

        public Vector2 max
        {
            get { return new Vector2(xMax, yMax); }
            set { xMax = value.x; yMax = value.y; }
        }

        public Vector2 size
        {
            get { return new Vector2(m_Width, m_Height); }
            set { m_Width = value.x; m_Height = value.y; }
        }

        // Moving a min edge keeps the opposite edge where it is.
        public float xMin
        {
            get { return m_XMin; }
            set { m_Width += m_XMin - value; m_XMin = value; }
        }

        public float yMin
        {
            get { return m_YMin; }
            set { m_Height += m_YMin - value; m_YMin = value; }
        }

        public float xMax
        {
            get { return m_Width + m_XMin; }
            set { m_Width = value - m_XMin; }
        }

        public float yMax
        {
            get { return m_Height + m_YMin; }
            set { m_Height = value - m_YMin; }
        }

        // The min edges belong to the rectangle, the max edges do not.
        public bool Contains(Vector2 point)
        {
            Vector2 along = point - position;
            return along.x >= 0f && along.x < m_Width && along.y >= 0f && along.y < m_Height;
        }

        public bool Contains(Vector3 point) { return Contains((Vector2)point); }

        // The same area with a positive width and height.
        private static Rect WithPositiveSize(Rect rect)
        {
            return MinMaxRect(Math.Min(rect.xMin, rect.xMax), Math.Min(rect.yMin, rect.yMax), Math.Max(rect.xMin, rect.xMax), Math.Max(rect.yMin, rect.yMax));
        }

        // True when the two share some area (touching edges do not count).
        public bool Overlaps(Rect other)
        {
            bool apartInX = other.xMax <= xMin || xMax <= other.xMin;
            bool apartInY = other.yMax <= yMin || yMax <= other.yMin;
            return !apartInX && !apartInY;
        }

        public bool Overlaps(Rect other, bool allowInverse)
        {
            if (!allowInverse) return Overlaps(other);
            return WithPositiveSize(this).Overlaps(WithPositiveSize(other));
        }

        public static Vector2 NormalizedToPoint(Rect rectangle, Vector2 normalizedRectCoordinates)
        {
            return rectangle.min + Vector2.Scale(rectangle.size, new Vector2(Mathf.Clamp01(normalizedRectCoordinates.x), Mathf.Clamp01(normalizedRectCoordinates.y)));
        }

        public static Vector2 PointToNormalized(Rect rectangle, Vector2 point)
        {
            Vector2 min = rectangle.min, max = rectangle.max;
            return new Vector2(Mathf.InverseLerp(min.x, max.x, point.x), Mathf.InverseLerp(min.y, max.y, point.y));
        }

        public static bool operator ==(Rect lhs, Rect rhs)
        {
            return lhs.x == rhs.x && lhs.y == rhs.y && lhs.width == rhs.width && lhs.height == rhs.height;
        }

        public static bool operator !=(Rect lhs, Rect rhs) { return !(lhs == rhs); }

        public override bool Equals(object other) { return other is Rect r && Equals(r); }
        public bool Equals(Rect other) { return this == other; }
        public override int GetHashCode() { return HashCode.Combine(m_XMin, m_YMin, m_Width, m_Height); }

        public override string ToString() { return ToString(null, null); }
        public string ToString(string format) { return ToString(format, null); }
        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (string.IsNullOrEmpty(format)) format = "F2";
            if (formatProvider == null) formatProvider = CultureInfo.InvariantCulture.NumberFormat;
            return string.Format("(x:{0}, y:{1}, width:{2}, height:{3})", x.ToString(format, formatProvider), y.ToString(format, formatProvider), width.ToString(format, formatProvider), height.ToString(format, formatProvider));
        }
    }
}
