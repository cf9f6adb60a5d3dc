// Stand-in for UnityEngine's SphereCollider (the engine is not here).
namespace UnityEngine
{
    public partial class SphereCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private float m_Radius = 0.5f;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        /// <summary>As in the engine, the radius scales with the largest axis of the scale.</summary>
        internal override Bounds ComputeWorldBounds()
        {
            Vector3 s = transform.lossyScale;
            float r = Mathf.Abs(m_Radius) * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            return new Bounds(transform.TransformPoint(m_Center), new Vector3(r * 2f, r * 2f, r * 2f));
        }
    }
}
