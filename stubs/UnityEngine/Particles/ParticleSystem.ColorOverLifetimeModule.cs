// Stand-in for UnityEngine's ParticleSystem.ColorOverLifetimeModule (the engine is not here).
namespace UnityEngine
{
    public partial class ParticleSystem
    {
        [SerializeField] internal ColorOverLifetimeData m_ColorOverLifetime = new ColorOverLifetimeData();

        public ColorOverLifetimeModule colorOverLifetime
        {
            get { return new ColorOverLifetimeModule(this); }
        }

        /// <summary>The stored values of the colorOverLifetime module.</summary>
        [System.Serializable]
        internal partial struct ColorOverLifetimeData
        {
            public bool enabled = false;
            public MinMaxGradient color = new MinMaxGradient(Color.white);

            public ColorOverLifetimeData()
            {
            }
        }

        /// <summary>
        /// Colour over each particle's life. A handle on the system: reading or writing a
        /// property reads or writes the system's stored value. Nothing is simulated.
        /// </summary>
        public partial struct ColorOverLifetimeModule
        {
            internal ParticleSystem m_ParticleSystem;

            internal ColorOverLifetimeModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public bool enabled
            {
                get { return m_ParticleSystem.m_ColorOverLifetime.enabled; }
                set { m_ParticleSystem.m_ColorOverLifetime.enabled = value; }
            }

            public MinMaxGradient color
            {
                get { return m_ParticleSystem.m_ColorOverLifetime.color; }
                set { m_ParticleSystem.m_ColorOverLifetime.color = value; }
            }
        }
    }
}
