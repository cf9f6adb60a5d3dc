// Stand-in for UnityEngine's CharacterController (the engine is not here).
namespace UnityEngine
{
    /// <summary>
    /// A capsule collider for a walking character. Keeps its settings; bounds follow the capsule
    /// (upright, along Y) and the transform.
    /// </summary>
    public partial class CharacterController : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private float m_Height = 2f;
        [SerializeField] private float m_Radius = 0.5f;
        [SerializeField] private float m_SlopeLimit = 45f;
        [SerializeField] private float m_StepOffset = 0.3f;
        [SerializeField] private float m_SkinWidth = 0.08f;
        [SerializeField] private float m_MinMoveDistance = 0.001f;
        private bool m_DetectCollisions = true;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public float height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        public float slopeLimit
        {
            get { return m_SlopeLimit; }
            set { m_SlopeLimit = value; }
        }

        public float stepOffset
        {
            get { return m_StepOffset; }
            set { m_StepOffset = value; }
        }

        public float skinWidth
        {
            get { return m_SkinWidth; }
            set { m_SkinWidth = value; }
        }

        public float minMoveDistance
        {
            get { return m_MinMoveDistance; }
            set { m_MinMoveDistance = value; }
        }

        public bool detectCollisions
        {
            get { return m_DetectCollisions; }
            set { m_DetectCollisions = value; }
        }

        public bool isGrounded { get; private set; }

        public CollisionFlags collisionFlags { get; private set; }

        /// <summary>
        /// Moves the transform by motion. Collisions are not simulated, so nothing is hit and the
        /// controller is never grounded.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            isGrounded = false;
            collisionFlags = CollisionFlags.None;
            return collisionFlags;
        }

        internal override Bounds ComputeWorldBounds()
        {
            return LocalCapsuleToWorld(transform, m_Center, m_Radius, m_Height, 1);
        }
    }
}
