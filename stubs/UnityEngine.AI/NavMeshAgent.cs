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

        public int agentTypeID { get; set; }
        public float baseOffset { get; set; }
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public bool autoBraking { get; set; } = true;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public int avoidancePriority { get; set; } = 50;
        public bool autoTraverseOffMeshLink { get; set; } = true;
        public bool autoRepath { get; set; } = true;
        public int areaMask { get; set; } = -1;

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
