// Stand-in for UnityEngine.AI's NavMeshAgent (the engine is not here).
using UnityEngine;

namespace UnityEngine.AI
{
    /// <summary>
    /// A navigation agent. There is no navigation mesh here: the agent keeps the values it is
    /// given, moves nothing, is never on an off-mesh link, and cannot be warped.
    /// </summary>
    public partial class NavMeshAgent : Behaviour
    {
        private Vector3 m_Velocity;
        private Vector3 m_NextPosition;

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public Vector3 nextPosition
        {
            get { return m_NextPosition; }
            set { m_NextPosition = value; }
        }

        public bool isOnOffMeshLink
        {
            get { return false; }
        }

        /// <summary>With no navigation mesh to land on, warping fails and the agent stays put.</summary>
        public bool Warp(Vector3 newPosition)
        {
            return false;
        }
    }
}
