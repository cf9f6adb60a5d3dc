// Stand-in for UnityEngine's Collider (the engine is not here).
namespace UnityEngine
{
    /// <summary>
    /// Base of the colliders. Keeps its settings; takes part in no simulation. The world-space
    /// bounds are computed from the collider's shape and its transform.
    /// </summary>
    public partial class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        /// <summary>World-space bounding box; empty while the collider or its object is disabled.</summary>
        public Bounds bounds
        {
            get
            {
                if (!m_Enabled || gameObject == null || !gameObject.activeInHierarchy)
                {
                    return new Bounds(Vector3.zero, Vector3.zero);
                }
                return ComputeWorldBounds();
            }
        }

        /// <summary>Each shape computes its own world-space box.</summary>
        internal virtual Bounds ComputeWorldBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }

        /// <summary>The world-space box around a box given in the transform's local space.</summary>
        internal static Bounds LocalBoxToWorld(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 half = size * 0.5f;
            Vector3 min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
            Vector3 max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3(
                    center.x + ((i & 1) == 0 ? -half.x : half.x),
                    center.y + ((i & 2) == 0 ? -half.y : half.y),
                    center.z + ((i & 4) == 0 ? -half.z : half.z));
                Vector3 w = t.TransformPoint(corner);
                min = new Vector3(Mathf.Min(min.x, w.x), Mathf.Min(min.y, w.y), Mathf.Min(min.z, w.z));
                max = new Vector3(Mathf.Max(max.x, w.x), Mathf.Max(max.y, w.y), Mathf.Max(max.z, w.z));
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }

        /// <summary>
        /// The world-space box around a capsule given in the transform's local space. As in the
        /// engine, the radius scales with the largest of the two scales across the axis and the
        /// height with the scale along it.
        /// </summary>
        internal static Bounds LocalCapsuleToWorld(Transform t, Vector3 center, float radius, float height, int direction)
        {
            Vector3 s = t.lossyScale;
            float sx = Mathf.Abs(s.x), sy = Mathf.Abs(s.y), sz = Mathf.Abs(s.z);
            Vector3 axis;
            float axisScale, radiusScale;
            switch (direction)
            {
                case 0: axis = Vector3.right; axisScale = sx; radiusScale = Mathf.Max(sy, sz); break;
                case 2: axis = Vector3.forward; axisScale = sz; radiusScale = Mathf.Max(sx, sy); break;
                default: axis = Vector3.up; axisScale = sy; radiusScale = Mathf.Max(sx, sz); break;
            }
            float r = Mathf.Abs(radius) * radiusScale;
            float halfSegment = Mathf.Max(Mathf.Abs(height) * axisScale * 0.5f - r, 0f);
            Vector3 c = t.TransformPoint(center);
            Vector3 a = t.rotation * axis * halfSegment;
            Vector3 p1 = c + a, p2 = c - a;
            Vector3 min = new Vector3(Mathf.Min(p1.x, p2.x) - r, Mathf.Min(p1.y, p2.y) - r, Mathf.Min(p1.z, p2.z) - r);
            Vector3 max = new Vector3(Mathf.Max(p1.x, p2.x) + r, Mathf.Max(p1.y, p2.y) + r, Mathf.Max(p1.z, p2.z) + r);
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }
}
