// Stand-in for UnityEngine's ParticleSystem.ForceOverLifetimeModule (the engine is not here).
namespace UnityEngine
{
    public partial class ParticleSystem
    {
        [SerializeField] internal ForceOverLifetimeData m_ForceOverLifetime = new ForceOverLifetimeData();

        public ForceOverLifetimeModule forceOverLifetime
        {
            get { return new ForceOverLifetimeModule(this); }
        }

        /// <summary>The stored values of the forceOverLifetime module.</summary>
        [System.Serializable]
        internal partial struct ForceOverLifetimeData
        {
            public bool enabled = false;
            public MinMaxCurve x = new MinMaxCurve(0f);
            public MinMaxCurve y = new MinMaxCurve(0f);
            public MinMaxCurve z = new MinMaxCurve(0f);
            public ParticleSystemSimulationSpace space = ParticleSystemSimulationSpace.Local;
            public bool randomized = false;

            public ForceOverLifetimeData()
            {
            }
        }

        /// <summary>
        /// Force applied over each particle's life. A handle on the system: reading or writing a
        /// property reads or writes the system's stored value. Nothing is simulated.
        /// </summary>
        public partial struct ForceOverLifetimeModule
        {
            /// <summary>
            /// Unity's module also has xMultiplier, yMultiplier and zMultiplier; this stub lacks
            /// them, so only whole curves can be read or set.
            /// </summary>
            internal ParticleSystem m_ParticleSystem;

            internal ForceOverLifetimeModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public bool enabled
            {
                get { return m_ParticleSystem.m_ForceOverLifetime.enabled; }
                set { m_ParticleSystem.m_ForceOverLifetime.enabled = value; }
            }

            public MinMaxCurve x
            {
                get { return m_ParticleSystem.m_ForceOverLifetime.x; }
                set { m_ParticleSystem.m_ForceOverLifetime.x = value; }
            }

            public MinMaxCurve y
            {
                get { return m_ParticleSystem.m_ForceOverLifetime.y; }
                set { m_ParticleSystem.m_ForceOverLifetime.y = value; }
            }

            public MinMaxCurve z
            {
                get { return m_ParticleSystem.m_ForceOverLifetime.z; }
                set { m_ParticleSystem.m_ForceOverLifetime.z = value; }
            }

            public ParticleSystemSimulationSpace space
            {
                get { return m_ParticleSystem.m_ForceOverLifetime.space; }
                set { m_ParticleSystem.m_ForceOverLifetime.space = value; }
            }

            public bool randomized
            {
                get { return m_ParticleSystem.m_ForceOverLifetime.randomized; }
                set { m_ParticleSystem.m_ForceOverLifetime.randomized = value; }
            }
        }
    }
}
