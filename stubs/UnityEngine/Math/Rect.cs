// Stand-in for UnityEngine.Rect (Unity engine): 2D rectangle by position (min corner) and size.
namespace UnityEngine
{
    [Serializable]
    public partial struct Rect : IEquatable<Rect>
    {
        float m_XMin;
        float m_YMin;
        float m_Width;
        float m_Height;

        public Rect(float x, float y, float width, float height)
        {
            m_XMin = x;
            m_YMin = y;
            m_Width = width;
            m_Height = height;
        }

        public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax)
        {
            return new Rect(xmin, ymin, xmax - xmin, ymax - ymin);
        }

        public float x { get { return m_XMin; } set { m_XMin = value; } }
        public float y { get { return m_YMin; } set { m_YMin = value; } }
        public float width { get { return m_Width; } set { m_Width = value; } }
        public float height { get { return m_Height; } set { m_Height = value; } }

        public Vector2 size { get { return new Vector2(m_Width, m_Height); } }

        /// <summary>
        /// These four getters return the smaller and larger edge, whereas Unity's xMin is just x
        /// and its xMax is x + width. So x 10 with width -4 gives xMin 6 here but 10 in Unity.
        /// </summary>
        public float xMin
        {
            get { return Mathf.Min(m_XMin, m_XMin + m_Width); }
        }

        public float yMin
        {
            get { return Mathf.Min(m_YMin, m_YMin + m_Height); }
        }

        public float xMax
        {
            get { return Mathf.Max(m_XMin, m_XMin + m_Width); }
        }

        public float yMax
        {
            get { return Mathf.Max(m_YMin, m_YMin + m_Height); }
        }

        public static bool operator ==(Rect lhs, Rect rhs)
        {
            return lhs.x == rhs.x && lhs.y == rhs.y && lhs.width == rhs.width && lhs.height == rhs.height;
        }

        public static bool operator !=(Rect lhs, Rect rhs) { return !(lhs == rhs); }

        public bool Equals(Rect other) { return this == other; }
        public override bool Equals(object other) { return other is Rect && Equals((Rect)other); }
        public override int GetHashCode() { return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1); }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
        }
    }
}
