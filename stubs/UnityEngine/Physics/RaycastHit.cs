// Stand-in for UnityEngine's RaycastHit (the engine is not here).
namespace UnityEngine
{
    /// <summary>
    /// The result of a physics query. The stand-in's queries never hit anything, so a hit is
    /// only ever the default value.
    /// </summary>
    public partial struct RaycastHit
    {
        private Vector3 m_Point;
        private Vector3 m_Normal;
        private float m_Distance;
        private Collider m_Collider;

        public Vector3 point { get { return m_Point; } set { m_Point = value; } }
        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public Collider collider { get { return m_Collider; } }
    }
}
