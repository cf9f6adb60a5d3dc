// Stand-in for UnityEngine's MeshCollider (the engine is not here).
namespace UnityEngine
{
    public partial class MeshCollider : Collider
    {
        [SerializeField] private Mesh m_Mesh;
        [SerializeField] private bool m_Convex;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }

        public bool convex
        {
            get { return m_Convex; }
            set { m_Convex = value; }
        }

        internal override Bounds ComputeWorldBounds()
        {
            if (m_Mesh == null)
            {
                return new Bounds(transform.position, Vector3.zero);
            }
            Bounds local = m_Mesh.bounds;
            return LocalBoxToWorld(transform, local.center, local.size);
        }
    }
}
