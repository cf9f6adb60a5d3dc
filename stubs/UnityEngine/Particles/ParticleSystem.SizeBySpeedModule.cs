// Stand-in for UnityEngine's ParticleSystem.SizeBySpeedModule (the engine is not here).
namespace UnityEngine
{
    public partial class ParticleSystem
    {
        [SerializeField] internal SizeBySpeedData m_SizeBySpeed = new SizeBySpeedData();

        public SizeBySpeedModule sizeBySpeed
        {
            get { return new SizeBySpeedModule(this); }
        }

        /// <summary>The stored values of the sizeBySpeed module.</summary>
        [System.Serializable]
        internal partial struct SizeBySpeedData
        {
            public bool enabled = false;
            public bool separateAxes = false;
            public MinMaxCurve x = new MinMaxCurve(1f);
            public MinMaxCurve y = new MinMaxCurve(1f);
            public MinMaxCurve z = new MinMaxCurve(1f);
            public Vector2 range = new Vector2(0f, 1f);

            public SizeBySpeedData()
            {
            }
        }

        /// <summary>
        /// Size by particle speed. A handle on the system: reading or writing a
        /// property reads or writes the system's stored value. Nothing is simulated.
        /// </summary>
        public partial struct SizeBySpeedModule
        {
            internal ParticleSystem m_ParticleSystem;

            internal SizeBySpeedModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public bool enabled
            {
                get { return m_ParticleSystem.m_SizeBySpeed.enabled; }
                set { m_ParticleSystem.m_SizeBySpeed.enabled = value; }
            }

            public bool separateAxes
            {
                get { return m_ParticleSystem.m_SizeBySpeed.separateAxes; }
                set { m_ParticleSystem.m_SizeBySpeed.separateAxes = value; }
            }

            public MinMaxCurve x
            {
                get { return m_ParticleSystem.m_SizeBySpeed.x; }
                set { m_ParticleSystem.m_SizeBySpeed.x = value; }
            }

            public MinMaxCurve y
            {
                get { return m_ParticleSystem.m_SizeBySpeed.y; }
                set { m_ParticleSystem.m_SizeBySpeed.y = value; }
            }

            public MinMaxCurve z
            {
                get { return m_ParticleSystem.m_SizeBySpeed.z; }
                set { m_ParticleSystem.m_SizeBySpeed.z = value; }
            }

            public Vector2 range
            {
                get { return m_ParticleSystem.m_SizeBySpeed.range; }
                set { m_ParticleSystem.m_SizeBySpeed.range = value; }
            }
        }
    }
}
