// Stand-in for UnityEngine's MeshFilter: holds the mesh; .mesh copies a shared mesh once for this filter, like the engine (the engine is not here).
namespace UnityEngine
{
    public sealed partial class MeshFilter : Component
    {
        private Mesh m_sharedMesh;

        public Mesh sharedMesh
        {
            get => m_sharedMesh;
            set => m_sharedMesh = value;
        }

        public Mesh mesh
        {
            get
            {
                // A mesh this filter copied for itself stays; any other is copied once.
                if (m_sharedMesh == null)
                {
                    m_sharedMesh = new Mesh();
                    m_sharedMesh.m_instanceOwner = this;
                }
                else if (!ReferenceEquals(m_sharedMesh.m_instanceOwner, this))
                {
                    Mesh copy = m_sharedMesh.CloneInternal();
                    copy.name = m_sharedMesh.name + " Instance";
                    copy.m_instanceOwner = this;
                    m_sharedMesh = copy;
                }
                return m_sharedMesh;
            }
            set => m_sharedMesh = value;
        }
    }
}
