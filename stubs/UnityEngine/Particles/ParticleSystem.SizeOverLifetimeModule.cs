// Stand-in for UnityEngine's ParticleSystem.SizeOverLifetimeModule (the engine is not here).
namespace UnityEngine
{
    public partial class ParticleSystem
    {
        [SerializeField] internal SizeOverLifetimeData m_SizeOverLifetime = new SizeOverLifetimeData();

        public SizeOverLifetimeModule sizeOverLifetime
        {
            get { return new SizeOverLifetimeModule(this); }
        }

        /// <summary>The stored values of the sizeOverLifetime module.</summary>
        [System.Serializable]
        internal partial struct SizeOverLifetimeData
        {
            public bool enabled = false;
            public bool separateAxes = false;
            public MinMaxCurve x = new MinMaxCurve(1f);
            public MinMaxCurve y = new MinMaxCurve(1f);
            public MinMaxCurve z = new MinMaxCurve(1f);

            public SizeOverLifetimeData()
            {
            }
        }

        /// <summary>
        /// Size over each particle's life. A handle on the system: reading or writing a
        /// property reads or writes the system's stored value. Nothing is simulated.
        /// </summary>
        public partial struct SizeOverLifetimeModule
        {
            internal ParticleSystem m_ParticleSystem;

            internal SizeOverLifetimeModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public bool enabled
            {
                get { return m_ParticleSystem.m_SizeOverLifetime.enabled; }
                set { m_ParticleSystem.m_SizeOverLifetime.enabled = value; }
            }

            public bool separateAxes
            {
                get { return m_ParticleSystem.m_SizeOverLifetime.separateAxes; }
                set { m_ParticleSystem.m_SizeOverLifetime.separateAxes = value; }
            }

            public MinMaxCurve x
            {
                get { return m_ParticleSystem.m_SizeOverLifetime.x; }
                set { m_ParticleSystem.m_SizeOverLifetime.x = value; }
            }

            public MinMaxCurve y
            {
                get { return m_ParticleSystem.m_SizeOverLifetime.y; }
                set { m_ParticleSystem.m_SizeOverLifetime.y = value; }
            }

            public MinMaxCurve z
            {
                get { return m_ParticleSystem.m_SizeOverLifetime.z; }
                set { m_ParticleSystem.m_SizeOverLifetime.z = value; }
            }
        }
    }
}
