// Stand-in for UnityEngine's BoxCollider (the engine is not here).
namespace UnityEngine
{
    public partial class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override Bounds ComputeWorldBounds()
        {
            return LocalBoxToWorld(transform, m_Center, m_Size);
        }
    }
}
