// Stand-in for UnityEngine's ParticleSystem.ExternalForcesModule (the engine is not here).
namespace UnityEngine
{
    public partial class ParticleSystem
    {
        [SerializeField] internal ExternalForcesData m_ExternalForces = new ExternalForcesData();

        public ExternalForcesModule externalForces
        {
            get { return new ExternalForcesModule(this); }
        }

        /// <summary>The stored values of the externalForces module.</summary>
        [System.Serializable]
        internal partial struct ExternalForcesData
        {
            public bool enabled = false;
            public MinMaxCurve multiplierCurve = new MinMaxCurve(1f);
            public ParticleSystemGameObjectFilter influenceFilter = ParticleSystemGameObjectFilter.LayerMask;
            public LayerMask influenceMask = (LayerMask)(-1);

            public ExternalForcesData()
            {
            }
        }

        /// <summary>
        /// Influence of wind zones and force fields. A handle on the system: reading or writing a
        /// property reads or writes the system's stored value. Nothing is simulated.
        /// </summary>
        public partial struct ExternalForcesModule
        {
            internal ParticleSystem m_ParticleSystem;

            internal ExternalForcesModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public bool enabled
            {
                get { return m_ParticleSystem.m_ExternalForces.enabled; }
                set { m_ParticleSystem.m_ExternalForces.enabled = value; }
            }

            public MinMaxCurve multiplierCurve
            {
                get { return m_ParticleSystem.m_ExternalForces.multiplierCurve; }
                set { m_ParticleSystem.m_ExternalForces.multiplierCurve = value; }
            }

            public ParticleSystemGameObjectFilter influenceFilter
            {
                get { return m_ParticleSystem.m_ExternalForces.influenceFilter; }
                set { m_ParticleSystem.m_ExternalForces.influenceFilter = value; }
            }

            public LayerMask influenceMask
            {
                get { return m_ParticleSystem.m_ExternalForces.influenceMask; }
                set { m_ParticleSystem.m_ExternalForces.influenceMask = value; }
            }
        }
    }
}
