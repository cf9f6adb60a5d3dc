// Stand-in for UnityEngine's ParticleSystem.ColorBySpeedModule (the engine is not here).
namespace UnityEngine
{
    public partial class ParticleSystem
    {
        [SerializeField] internal ColorBySpeedData m_ColorBySpeed = new ColorBySpeedData();

        public ColorBySpeedModule colorBySpeed
        {
            get { return new ColorBySpeedModule(this); }
        }

        /// <summary>The stored values of the colorBySpeed module.</summary>
        [System.Serializable]
        internal partial struct ColorBySpeedData
        {
            public bool enabled = false;
            public MinMaxGradient color = new MinMaxGradient(Color.white);
            public Vector2 range = new Vector2(0f, 1f);

            public ColorBySpeedData()
            {
            }
        }

        /// <summary>
        /// Colour by particle speed. A handle on the system: reading or writing a
        /// property reads or writes the system's stored value. Nothing is simulated.
        /// </summary>
        public partial struct ColorBySpeedModule
        {
            internal ParticleSystem m_ParticleSystem;

            internal ColorBySpeedModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public bool enabled
            {
                get { return m_ParticleSystem.m_ColorBySpeed.enabled; }
                set { m_ParticleSystem.m_ColorBySpeed.enabled = value; }
            }

            public MinMaxGradient color
            {
                get { return m_ParticleSystem.m_ColorBySpeed.color; }
                set { m_ParticleSystem.m_ColorBySpeed.color = value; }
            }

            public Vector2 range
            {
                get { return m_ParticleSystem.m_ColorBySpeed.range; }
                set { m_ParticleSystem.m_ColorBySpeed.range = value; }
            }
        }
    }
}
