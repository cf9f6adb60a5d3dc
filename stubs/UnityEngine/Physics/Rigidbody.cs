// Stand-in for UnityEngine's Rigidbody (the engine is not here).
namespace UnityEngine
{
    /// <summary>
    /// A physics body. Nothing is simulated here: the body keeps the values it is given, and
    /// forces and torques change nothing.
    /// </summary>
    public partial class Rigidbody : Component
    {
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private float m_Drag;
        [SerializeField] private float m_AngularDrag = 0.05f;
        [SerializeField] private bool m_UseGravity = true;
        [SerializeField] private bool m_IsKinematic;
        [SerializeField] private RigidbodyInterpolation m_Interpolate = RigidbodyInterpolation.None;
        [SerializeField] private RigidbodyConstraints m_Constraints = RigidbodyConstraints.None;
        [SerializeField] private CollisionDetectionMode m_CollisionDetection = CollisionDetectionMode.Discrete;
        private Vector3 m_Velocity;
        private Vector3 m_AngularVelocity;

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = value; }
        }

        public float drag
        {
            get { return m_Drag; }
            set { m_Drag = value; }
        }

        public float angularDrag
        {
            get { return m_AngularDrag; }
            set { m_AngularDrag = value; }
        }

        public bool useGravity
        {
            get { return m_UseGravity; }
            set { m_UseGravity = value; }
        }

        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set { m_IsKinematic = value; }
        }

        public RigidbodyInterpolation interpolation
        {
            get { return m_Interpolate; }
            set { m_Interpolate = value; }
        }

        public RigidbodyConstraints constraints
        {
            get { return m_Constraints; }
            set { m_Constraints = value; }
        }

        public CollisionDetectionMode collisionDetectionMode
        {
            get { return m_CollisionDetection; }
            set { m_CollisionDetection = value; }
        }

        /// <summary>
        /// Velocity is only stored here, and the transform never moves by it. Unity moves the body
        /// by its velocity on each physics step.
        /// </summary>
        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public Vector3 angularVelocity
        {
            get { return m_AngularVelocity; }
            set { m_AngularVelocity = value; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
        }
    }
}
