// Stand-in for the Unity engine: Bounds (axis-aligned box)
namespace UnityEngine
{
    public struct Bounds
    {
        Vector3 m_Center;
        Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
        public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
        public Vector3 min { get { return m_Center - m_Extents; } }
        public Vector3 max { get { return m_Center + m_Extents; } }

        public bool Contains(Vector3 p)
        {
            Vector3 a = min, b = max;
            return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z;
        }

        public bool Intersects(Bounds o)
        {
            Vector3 a = min, b = max, c = o.min, d = o.max;
            return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
        }

        /// <summary>Grows the box to hold p_bounds too.</summary>
        public void Encapsulate(Bounds p_bounds)
        {
            Vector3 c = min, d = max, e = p_bounds.min, f = p_bounds.max;
            Vector3 a = new Vector3(Mathf.Min(c.x, e.x), Mathf.Min(c.y, e.y), Mathf.Min(c.z, e.z));
            Vector3 b = new Vector3(Mathf.Max(d.x, f.x), Mathf.Max(d.y, f.y), Mathf.Max(d.z, f.z));
            m_Center = (a + b) * 0.5f;
            m_Extents = (b - a) * 0.5f;
        }

        /// <summary>Adds p_amount to the size on every axis.</summary>
        public void Expand(float p_amount) { m_Extents += new Vector3(p_amount, p_amount, p_amount) * 0.5f; }

        public override string ToString() { return "Center: " + m_Center + ", Extents: " + m_Extents; }
    }
}
