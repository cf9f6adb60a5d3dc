// Stand-in for UnityEngine's ParticleSystem.VelocityOverLifetimeModule (the engine is not here).
namespace UnityEngine
{
    public partial class ParticleSystem
    {
        [SerializeField] internal VelocityOverLifetimeData m_VelocityOverLifetime = new VelocityOverLifetimeData();

        public VelocityOverLifetimeModule velocityOverLifetime
        {
            get { return new VelocityOverLifetimeModule(this); }
        }

        /// <summary>The stored values of the velocityOverLifetime module.</summary>
        [System.Serializable]
        internal partial struct VelocityOverLifetimeData
        {
            public bool enabled = false;
            public MinMaxCurve x = new MinMaxCurve(0f);
            public MinMaxCurve y = new MinMaxCurve(0f);
            public MinMaxCurve z = new MinMaxCurve(0f);
            public ParticleSystemSimulationSpace space = ParticleSystemSimulationSpace.Local;
            public MinMaxCurve orbitalX = new MinMaxCurve(0f);
            public MinMaxCurve orbitalY = new MinMaxCurve(0f);
            public MinMaxCurve orbitalZ = new MinMaxCurve(0f);
            public MinMaxCurve orbitalOffsetX = new MinMaxCurve(0f);
            public MinMaxCurve orbitalOffsetY = new MinMaxCurve(0f);
            public MinMaxCurve orbitalOffsetZ = new MinMaxCurve(0f);
            public MinMaxCurve radial = new MinMaxCurve(0f);
            public MinMaxCurve speedModifier = new MinMaxCurve(1f);

            public VelocityOverLifetimeData()
            {
            }
        }

        /// <summary>
        /// Velocity added over each particle's life. A handle on the system: reading or writing a
        /// property reads or writes the system's stored value. Nothing is simulated.
        /// </summary>
        public partial struct VelocityOverLifetimeModule
        {
            internal ParticleSystem m_ParticleSystem;

            internal VelocityOverLifetimeModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public bool enabled
            {
                get { return m_ParticleSystem.m_VelocityOverLifetime.enabled; }
                set { m_ParticleSystem.m_VelocityOverLifetime.enabled = value; }
            }

            public MinMaxCurve x
            {
                get { return m_ParticleSystem.m_VelocityOverLifetime.x; }
                set { m_ParticleSystem.m_VelocityOverLifetime.x = value; }
            }

            public MinMaxCurve y
            {
                get { return m_ParticleSystem.m_VelocityOverLifetime.y; }
                set { m_ParticleSystem.m_VelocityOverLifetime.y = value; }
            }

            public MinMaxCurve z
            {
                get { return m_ParticleSystem.m_VelocityOverLifetime.z; }
                set { m_ParticleSystem.m_VelocityOverLifetime.z = value; }
            }

            public ParticleSystemSimulationSpace space
            {
                get { return m_ParticleSystem.m_VelocityOverLifetime.space; }
                set { m_ParticleSystem.m_VelocityOverLifetime.space = value; }
            }

            public MinMaxCurve orbitalX
            {
                get { return m_ParticleSystem.m_VelocityOverLifetime.orbitalX; }
                set { m_ParticleSystem.m_VelocityOverLifetime.orbitalX = value; }
            }

            public MinMaxCurve orbitalY
            {
                get { return m_ParticleSystem.m_VelocityOverLifetime.orbitalY; }
                set { m_ParticleSystem.m_VelocityOverLifetime.orbitalY = value; }
            }

            public MinMaxCurve orbitalZ
            {
                get { return m_ParticleSystem.m_VelocityOverLifetime.orbitalZ; }
                set { m_ParticleSystem.m_VelocityOverLifetime.orbitalZ = value; }
            }

            public MinMaxCurve orbitalOffsetX
            {
                get { return m_ParticleSystem.m_VelocityOverLifetime.orbitalOffsetX; }
                set { m_ParticleSystem.m_VelocityOverLifetime.orbitalOffsetX = value; }
            }

            public MinMaxCurve orbitalOffsetY
            {
                get { return m_ParticleSystem.m_VelocityOverLifetime.orbitalOffsetY; }
                set { m_ParticleSystem.m_VelocityOverLifetime.orbitalOffsetY = value; }
            }

            public MinMaxCurve orbitalOffsetZ
            {
                get { return m_ParticleSystem.m_VelocityOverLifetime.orbitalOffsetZ; }
                set { m_ParticleSystem.m_VelocityOverLifetime.orbitalOffsetZ = value; }
            }

            public MinMaxCurve radial
            {
                get { return m_ParticleSystem.m_VelocityOverLifetime.radial; }
                set { m_ParticleSystem.m_VelocityOverLifetime.radial = value; }
            }

            public MinMaxCurve speedModifier
            {
                get { return m_ParticleSystem.m_VelocityOverLifetime.speedModifier; }
                set { m_ParticleSystem.m_VelocityOverLifetime.speedModifier = value; }
            }
        }
    }
}
