// Stand-in for UnityEngine's ParticleSystem.LimitVelocityOverLifetimeModule (the engine is not here).
namespace UnityEngine
{
    public partial class ParticleSystem
    {
        [SerializeField] internal LimitVelocityOverLifetimeData m_LimitVelocityOverLifetime = new LimitVelocityOverLifetimeData();

        public LimitVelocityOverLifetimeModule limitVelocityOverLifetime
        {
            get { return new LimitVelocityOverLifetimeModule(this); }
        }

        /// <summary>The stored values of the limitVelocityOverLifetime module.</summary>
        [System.Serializable]
        internal partial struct LimitVelocityOverLifetimeData
        {
            public bool enabled = false;
            public MinMaxCurve limit = new MinMaxCurve(1f);
            public MinMaxCurve limitX = new MinMaxCurve(1f);
            public MinMaxCurve limitY = new MinMaxCurve(1f);
            public MinMaxCurve limitZ = new MinMaxCurve(1f);
            public ParticleSystemSimulationSpace space = ParticleSystemSimulationSpace.Local;
            public bool separateAxes = false;
            public float dampen = 0f;
            public MinMaxCurve drag = new MinMaxCurve(0f);
            public bool multiplyDragByParticleSize = true;
            public bool multiplyDragByParticleVelocity = true;

            public LimitVelocityOverLifetimeData()
            {
            }
        }

        /// <summary>
        /// Speed limit and drag over each particle's life. A handle on the system: reading or writing a
        /// property reads or writes the system's stored value. Nothing is simulated.
        /// </summary>
        public partial struct LimitVelocityOverLifetimeModule
        {
            /// <summary>
            /// Unity's module also has limitMultiplier, limitXMultiplier, limitYMultiplier,
            /// limitZMultiplier and dragMultiplier; this stub lacks them, so only whole curves can
            /// be read or set.
            /// </summary>
            internal ParticleSystem m_ParticleSystem;

            internal LimitVelocityOverLifetimeModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public bool enabled
            {
                get { return m_ParticleSystem.m_LimitVelocityOverLifetime.enabled; }
                set { m_ParticleSystem.m_LimitVelocityOverLifetime.enabled = value; }
            }

            public MinMaxCurve limit
            {
                get { return m_ParticleSystem.m_LimitVelocityOverLifetime.limit; }
                set { m_ParticleSystem.m_LimitVelocityOverLifetime.limit = value; }
            }

            public MinMaxCurve limitX
            {
                get { return m_ParticleSystem.m_LimitVelocityOverLifetime.limitX; }
                set { m_ParticleSystem.m_LimitVelocityOverLifetime.limitX = value; }
            }

            public MinMaxCurve limitY
            {
                get { return m_ParticleSystem.m_LimitVelocityOverLifetime.limitY; }
                set { m_ParticleSystem.m_LimitVelocityOverLifetime.limitY = value; }
            }

            public MinMaxCurve limitZ
            {
                get { return m_ParticleSystem.m_LimitVelocityOverLifetime.limitZ; }
                set { m_ParticleSystem.m_LimitVelocityOverLifetime.limitZ = value; }
            }

            public ParticleSystemSimulationSpace space
            {
                get { return m_ParticleSystem.m_LimitVelocityOverLifetime.space; }
                set { m_ParticleSystem.m_LimitVelocityOverLifetime.space = value; }
            }

            public bool separateAxes
            {
                get { return m_ParticleSystem.m_LimitVelocityOverLifetime.separateAxes; }
                set { m_ParticleSystem.m_LimitVelocityOverLifetime.separateAxes = value; }
            }

            public float dampen
            {
                get { return m_ParticleSystem.m_LimitVelocityOverLifetime.dampen; }
                set { m_ParticleSystem.m_LimitVelocityOverLifetime.dampen = value; }
            }

            public MinMaxCurve drag
            {
                get { return m_ParticleSystem.m_LimitVelocityOverLifetime.drag; }
                set { m_ParticleSystem.m_LimitVelocityOverLifetime.drag = value; }
            }

            public bool multiplyDragByParticleSize
            {
                get { return m_ParticleSystem.m_LimitVelocityOverLifetime.multiplyDragByParticleSize; }
                set { m_ParticleSystem.m_LimitVelocityOverLifetime.multiplyDragByParticleSize = value; }
            }

            public bool multiplyDragByParticleVelocity
            {
                get { return m_ParticleSystem.m_LimitVelocityOverLifetime.multiplyDragByParticleVelocity; }
                set { m_ParticleSystem.m_LimitVelocityOverLifetime.multiplyDragByParticleVelocity = value; }
            }
        }
    }
}
