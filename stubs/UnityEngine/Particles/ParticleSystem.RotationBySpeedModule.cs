// Stand-in for UnityEngine's ParticleSystem.RotationBySpeedModule (the engine is not here).
namespace UnityEngine
{
    public partial class ParticleSystem
    {
        [SerializeField] internal RotationBySpeedData m_RotationBySpeed = new RotationBySpeedData();

        public RotationBySpeedModule rotationBySpeed
        {
            get { return new RotationBySpeedModule(this); }
        }

        /// <summary>The stored values of the rotationBySpeed module.</summary>
        [System.Serializable]
        internal partial struct RotationBySpeedData
        {
            public bool enabled = false;
            public bool separateAxes = false;
            public MinMaxCurve x = new MinMaxCurve(0f);
            public MinMaxCurve y = new MinMaxCurve(0f);
            public MinMaxCurve z = new MinMaxCurve(0.7853982f);
            public Vector2 range = new Vector2(0f, 1f);

            public RotationBySpeedData()
            {
            }
        }

        /// <summary>
        /// Rotation by particle speed. A handle on the system: reading or writing a
        /// property reads or writes the system's stored value. Nothing is simulated.
        /// </summary>
        public partial struct RotationBySpeedModule
        {
            internal ParticleSystem m_ParticleSystem;

            internal RotationBySpeedModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public bool enabled
            {
                get { return m_ParticleSystem.m_RotationBySpeed.enabled; }
                set { m_ParticleSystem.m_RotationBySpeed.enabled = value; }
            }

            public bool separateAxes
            {
                get { return m_ParticleSystem.m_RotationBySpeed.separateAxes; }
                set { m_ParticleSystem.m_RotationBySpeed.separateAxes = value; }
            }

            public MinMaxCurve x
            {
                get { return m_ParticleSystem.m_RotationBySpeed.x; }
                set { m_ParticleSystem.m_RotationBySpeed.x = value; }
            }

            public MinMaxCurve y
            {
                get { return m_ParticleSystem.m_RotationBySpeed.y; }
                set { m_ParticleSystem.m_RotationBySpeed.y = value; }
            }

            public MinMaxCurve z
            {
                get { return m_ParticleSystem.m_RotationBySpeed.z; }
                set { m_ParticleSystem.m_RotationBySpeed.z = value; }
            }

            public Vector2 range
            {
                get { return m_ParticleSystem.m_RotationBySpeed.range; }
                set { m_ParticleSystem.m_RotationBySpeed.range = value; }
            }
        }
    }
}
