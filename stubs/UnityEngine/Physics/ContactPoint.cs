// Stand-in for UnityEngine's ContactPoint (the engine is not here).
namespace UnityEngine
{
    public partial struct ContactPoint
    {
        private Vector3 m_Point;
        private Vector3 m_Normal;

        public Vector3 point { get { return m_Point; } }
        public Vector3 normal { get { return m_Normal; } }
    }
}
