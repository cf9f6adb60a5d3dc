// Stand-in for UnityEngine's ParticleSystem.EmitParams (the engine is not here).
namespace UnityEngine
{
    public partial class ParticleSystem
    {
        /// <summary>Overrides for particles emitted by script.</summary>
        public partial struct EmitParams
        {
            private Vector3 m_Position;
            private Vector3 m_Velocity;
            private Color32 m_StartColor;

            public Vector3 position { get { return m_Position; } set { m_Position = value; } }
            public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
            public Color32 startColor { get { return m_StartColor; } set { m_StartColor = value; } }
        }
    }
}
