// Stand-in for UnityEngine's ParticleSystem.NoiseModule (the engine is not here).
namespace UnityEngine
{
    public partial class ParticleSystem
    {
        [SerializeField] internal NoiseData m_Noise = new NoiseData();

        public NoiseModule noise
        {
            get { return new NoiseModule(this); }
        }

        /// <summary>The stored values of the noise module.</summary>
        [System.Serializable]
        internal partial struct NoiseData
        {
            public bool enabled = false;
            public bool separateAxes = false;
            public MinMaxCurve strengthX = new MinMaxCurve(1f);
            public MinMaxCurve strengthY = new MinMaxCurve(1f);
            public MinMaxCurve strengthZ = new MinMaxCurve(1f);
            public float frequency = 0.5f;
            public MinMaxCurve scrollSpeed = new MinMaxCurve(0f);
            public bool damping = true;
            public int octaveCount = 1;
            public float octaveMultiplier = 0.5f;
            public float octaveScale = 2f;
            public ParticleSystemNoiseQuality quality = ParticleSystemNoiseQuality.High;
            public bool remapEnabled = false;
            public MinMaxCurve remapX = new MinMaxCurve(1f);
            public MinMaxCurve remapY = new MinMaxCurve(1f);
            public MinMaxCurve remapZ = new MinMaxCurve(1f);
            public MinMaxCurve positionAmount = new MinMaxCurve(1f);
            public MinMaxCurve rotationAmount = new MinMaxCurve(0f);
            public MinMaxCurve sizeAmount = new MinMaxCurve(0f);

            public NoiseData()
            {
            }
        }

        /// <summary>
        /// Turbulence added to particle movement. A handle on the system: reading or writing a
        /// property reads or writes the system's stored value. Nothing is simulated.
        /// </summary>
        public partial struct NoiseModule
        {
            internal ParticleSystem m_ParticleSystem;

            internal NoiseModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public bool enabled
            {
                get { return m_ParticleSystem.m_Noise.enabled; }
                set { m_ParticleSystem.m_Noise.enabled = value; }
            }

            public bool separateAxes
            {
                get { return m_ParticleSystem.m_Noise.separateAxes; }
                set { m_ParticleSystem.m_Noise.separateAxes = value; }
            }

            public MinMaxCurve strengthX
            {
                get { return m_ParticleSystem.m_Noise.strengthX; }
                set { m_ParticleSystem.m_Noise.strengthX = value; }
            }

            public MinMaxCurve strengthY
            {
                get { return m_ParticleSystem.m_Noise.strengthY; }
                set { m_ParticleSystem.m_Noise.strengthY = value; }
            }

            public MinMaxCurve strengthZ
            {
                get { return m_ParticleSystem.m_Noise.strengthZ; }
                set { m_ParticleSystem.m_Noise.strengthZ = value; }
            }

            public float frequency
            {
                get { return m_ParticleSystem.m_Noise.frequency; }
                set { m_ParticleSystem.m_Noise.frequency = value; }
            }

            public MinMaxCurve scrollSpeed
            {
                get { return m_ParticleSystem.m_Noise.scrollSpeed; }
                set { m_ParticleSystem.m_Noise.scrollSpeed = value; }
            }

            public bool damping
            {
                get { return m_ParticleSystem.m_Noise.damping; }
                set { m_ParticleSystem.m_Noise.damping = value; }
            }

            public int octaveCount
            {
                get { return m_ParticleSystem.m_Noise.octaveCount; }
                set { m_ParticleSystem.m_Noise.octaveCount = value; }
            }

            public float octaveMultiplier
            {
                get { return m_ParticleSystem.m_Noise.octaveMultiplier; }
                set { m_ParticleSystem.m_Noise.octaveMultiplier = value; }
            }

            public float octaveScale
            {
                get { return m_ParticleSystem.m_Noise.octaveScale; }
                set { m_ParticleSystem.m_Noise.octaveScale = value; }
            }

            public ParticleSystemNoiseQuality quality
            {
                get { return m_ParticleSystem.m_Noise.quality; }
                set { m_ParticleSystem.m_Noise.quality = value; }
            }

            public bool remapEnabled
            {
                get { return m_ParticleSystem.m_Noise.remapEnabled; }
                set { m_ParticleSystem.m_Noise.remapEnabled = value; }
            }

            public MinMaxCurve remapX
            {
                get { return m_ParticleSystem.m_Noise.remapX; }
                set { m_ParticleSystem.m_Noise.remapX = value; }
            }

            public MinMaxCurve remapY
            {
                get { return m_ParticleSystem.m_Noise.remapY; }
                set { m_ParticleSystem.m_Noise.remapY = value; }
            }

            public MinMaxCurve remapZ
            {
                get { return m_ParticleSystem.m_Noise.remapZ; }
                set { m_ParticleSystem.m_Noise.remapZ = value; }
            }

            public MinMaxCurve positionAmount
            {
                get { return m_ParticleSystem.m_Noise.positionAmount; }
                set { m_ParticleSystem.m_Noise.positionAmount = value; }
            }

            public MinMaxCurve rotationAmount
            {
                get { return m_ParticleSystem.m_Noise.rotationAmount; }
                set { m_ParticleSystem.m_Noise.rotationAmount = value; }
            }

            public MinMaxCurve sizeAmount
            {
                get { return m_ParticleSystem.m_Noise.sizeAmount; }
                set { m_ParticleSystem.m_Noise.sizeAmount = value; }
            }
        }
    }
}
