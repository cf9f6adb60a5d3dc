// Stand-in for UnityEngine's ParticleSystem.LifetimeByEmitterSpeedModule (the engine is not here).
namespace UnityEngine
{
    public partial class ParticleSystem
    {
        [SerializeField] internal LifetimeByEmitterSpeedData m_LifetimeByEmitterSpeed = new LifetimeByEmitterSpeedData();

        public LifetimeByEmitterSpeedModule lifetimeByEmitterSpeed
        {
            get { return new LifetimeByEmitterSpeedModule(this); }
        }

        /// <summary>The stored values of the lifetimeByEmitterSpeed module.</summary>
        [System.Serializable]
        internal partial struct LifetimeByEmitterSpeedData
        {
            public bool enabled = false;
            public MinMaxCurve curve = new MinMaxCurve(1f);
            public Vector2 range = new Vector2(0f, 1f);

            public LifetimeByEmitterSpeedData()
            {
            }
        }

        /// <summary>
        /// Start lifetime scaled by the emitter's speed. A handle on the system: reading or writing a
        /// property reads or writes the system's stored value. Nothing is simulated.
        /// </summary>
        public partial struct LifetimeByEmitterSpeedModule
        {
            internal ParticleSystem m_ParticleSystem;

            internal LifetimeByEmitterSpeedModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public bool enabled
            {
                get { return m_ParticleSystem.m_LifetimeByEmitterSpeed.enabled; }
                set { m_ParticleSystem.m_LifetimeByEmitterSpeed.enabled = value; }
            }

            public MinMaxCurve curve
            {
                get { return m_ParticleSystem.m_LifetimeByEmitterSpeed.curve; }
                set { m_ParticleSystem.m_LifetimeByEmitterSpeed.curve = value; }
            }

            public Vector2 range
            {
                get { return m_ParticleSystem.m_LifetimeByEmitterSpeed.range; }
                set { m_ParticleSystem.m_LifetimeByEmitterSpeed.range = value; }
            }
        }
    }
}
