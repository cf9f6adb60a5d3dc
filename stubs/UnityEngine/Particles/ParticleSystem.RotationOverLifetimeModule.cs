// Stand-in for UnityEngine's ParticleSystem.RotationOverLifetimeModule (the engine is not here).
namespace UnityEngine
{
    public partial class ParticleSystem
    {
        [SerializeField] internal RotationOverLifetimeData m_RotationOverLifetime = new RotationOverLifetimeData();

        public RotationOverLifetimeModule rotationOverLifetime
        {
            get { return new RotationOverLifetimeModule(this); }
        }

        /// <summary>The stored values of the rotationOverLifetime module.</summary>
        [System.Serializable]
        internal partial struct RotationOverLifetimeData
        {
            public bool enabled = false;
            public bool separateAxes = false;
            public MinMaxCurve x = new MinMaxCurve(0f);
            public MinMaxCurve y = new MinMaxCurve(0f);
            public MinMaxCurve z = new MinMaxCurve(0.7853982f);

            public RotationOverLifetimeData()
            {
            }
        }

        /// <summary>
        /// Rotation over each particle's life. A handle on the system: reading or writing a
        /// property reads or writes the system's stored value. Nothing is simulated.
        /// </summary>
        public partial struct RotationOverLifetimeModule
        {
            internal ParticleSystem m_ParticleSystem;

            internal RotationOverLifetimeModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public bool enabled
            {
                get { return m_ParticleSystem.m_RotationOverLifetime.enabled; }
                set { m_ParticleSystem.m_RotationOverLifetime.enabled = value; }
            }

            public bool separateAxes
            {
                get { return m_ParticleSystem.m_RotationOverLifetime.separateAxes; }
                set { m_ParticleSystem.m_RotationOverLifetime.separateAxes = value; }
            }

            public MinMaxCurve x
            {
                get { return m_ParticleSystem.m_RotationOverLifetime.x; }
                set { m_ParticleSystem.m_RotationOverLifetime.x = value; }
            }

            public MinMaxCurve y
            {
                get { return m_ParticleSystem.m_RotationOverLifetime.y; }
                set { m_ParticleSystem.m_RotationOverLifetime.y = value; }
            }

            public MinMaxCurve z
            {
                get { return m_ParticleSystem.m_RotationOverLifetime.z; }
                set { m_ParticleSystem.m_RotationOverLifetime.z = value; }
            }
        }
    }
}
