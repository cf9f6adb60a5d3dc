// Stand-in for UnityEngine's ParticleSystem.InheritVelocityModule (the engine is not here).
namespace UnityEngine
{
    public partial class ParticleSystem
    {
        [SerializeField] internal InheritVelocityData m_InheritVelocity = new InheritVelocityData();

        public InheritVelocityModule inheritVelocity
        {
            get { return new InheritVelocityModule(this); }
        }

        /// <summary>The stored values of the inheritVelocity module.</summary>
        [System.Serializable]
        internal partial struct InheritVelocityData
        {
            public bool enabled = false;
            public ParticleSystemInheritVelocityMode mode = ParticleSystemInheritVelocityMode.Initial;
            public MinMaxCurve curve = new MinMaxCurve(0f);

            public InheritVelocityData()
            {
            }
        }

        /// <summary>
        /// How much of the emitter's velocity particles take. A handle on the system: reading or writing a
        /// property reads or writes the system's stored value. Nothing is simulated.
        /// </summary>
        public partial struct InheritVelocityModule
        {
            internal ParticleSystem m_ParticleSystem;

            internal InheritVelocityModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public bool enabled
            {
                get { return m_ParticleSystem.m_InheritVelocity.enabled; }
                set { m_ParticleSystem.m_InheritVelocity.enabled = value; }
            }

            public ParticleSystemInheritVelocityMode mode
            {
                get { return m_ParticleSystem.m_InheritVelocity.mode; }
                set { m_ParticleSystem.m_InheritVelocity.mode = value; }
            }

            public MinMaxCurve curve
            {
                get { return m_ParticleSystem.m_InheritVelocity.curve; }
                set { m_ParticleSystem.m_InheritVelocity.curve = value; }
            }
        }
    }
}
