// Stand-in for UnityEngine's ParticleSystem.MainModule (the engine is not here).
namespace UnityEngine
{
    public partial class ParticleSystem
    {
        [SerializeField] internal MainData m_Main = new MainData();

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        /// <summary>The stored values of the main module.</summary>
        [System.Serializable]
        internal partial struct MainData
        {
            public float duration = 5f;
            public bool loop = true;
            public bool prewarm = false;
            public MinMaxCurve startDelay = new MinMaxCurve(0f);
            public MinMaxCurve startLifetime = new MinMaxCurve(5f);
            public MinMaxCurve startSpeed = new MinMaxCurve(5f);
            public bool startSize3D = false;
            public MinMaxCurve startSize = new MinMaxCurve(1f);
            public MinMaxCurve startSizeY = new MinMaxCurve(1f);
            public MinMaxCurve startSizeZ = new MinMaxCurve(1f);
            public bool startRotation3D = false;
            public MinMaxCurve startRotationX = new MinMaxCurve(0f);
            public MinMaxCurve startRotationY = new MinMaxCurve(0f);
            public MinMaxCurve startRotationZ = new MinMaxCurve(0f);
            public float flipRotation = 0f;
            public MinMaxGradient startColor = new MinMaxGradient(Color.white);
            public MinMaxCurve gravityModifier = new MinMaxCurve(0f);
            public ParticleSystemSimulationSpace simulationSpace = ParticleSystemSimulationSpace.Local;
            public float simulationSpeed = 1f;
            public bool useUnscaledTime = false;
            public ParticleSystemScalingMode scalingMode = ParticleSystemScalingMode.Local;
            public bool playOnAwake = true;
            public ParticleSystemEmitterVelocityMode emitterVelocityMode = ParticleSystemEmitterVelocityMode.Rigidbody;
            public int maxParticles = 1000;
            public ParticleSystemStopAction stopAction = ParticleSystemStopAction.None;
            public ParticleSystemCullingMode cullingMode = ParticleSystemCullingMode.Automatic;
            public ParticleSystemRingBufferMode ringBufferMode = ParticleSystemRingBufferMode.Disabled;

            public MainData()
            {
            }
        }

        /// <summary>
        /// The main settings of the system. A handle on the system: reading or writing a
        /// property reads or writes the system's stored value. Nothing is simulated.
        /// </summary>
        public partial struct MainModule
        {
            /// <summary>
            /// Unity's module also has scalar multiplier properties such as startLifetimeMultiplier
            /// and startSpeedMultiplier, plus startSizeX, startRotation and customSimulationSpace;
            /// this stub lacks them, so only the listed values can be read or set.
            /// </summary>
            internal ParticleSystem m_ParticleSystem;

            internal MainModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public float duration
            {
                get { return m_ParticleSystem.m_Main.duration; }
                set { m_ParticleSystem.m_Main.duration = value; }
            }

            public bool loop
            {
                get { return m_ParticleSystem.m_Main.loop; }
                set { m_ParticleSystem.m_Main.loop = value; }
            }

            public bool prewarm
            {
                get { return m_ParticleSystem.m_Main.prewarm; }
                set { m_ParticleSystem.m_Main.prewarm = value; }
            }

            public MinMaxCurve startDelay
            {
                get { return m_ParticleSystem.m_Main.startDelay; }
                set { m_ParticleSystem.m_Main.startDelay = value; }
            }

            public MinMaxCurve startLifetime
            {
                get { return m_ParticleSystem.m_Main.startLifetime; }
                set { m_ParticleSystem.m_Main.startLifetime = value; }
            }

            public MinMaxCurve startSpeed
            {
                get { return m_ParticleSystem.m_Main.startSpeed; }
                set { m_ParticleSystem.m_Main.startSpeed = value; }
            }

            public bool startSize3D
            {
                get { return m_ParticleSystem.m_Main.startSize3D; }
                set { m_ParticleSystem.m_Main.startSize3D = value; }
            }

            public MinMaxCurve startSize
            {
                get { return m_ParticleSystem.m_Main.startSize; }
                set { m_ParticleSystem.m_Main.startSize = value; }
            }

            public MinMaxCurve startSizeY
            {
                get { return m_ParticleSystem.m_Main.startSizeY; }
                set { m_ParticleSystem.m_Main.startSizeY = value; }
            }

            public MinMaxCurve startSizeZ
            {
                get { return m_ParticleSystem.m_Main.startSizeZ; }
                set { m_ParticleSystem.m_Main.startSizeZ = value; }
            }

            public bool startRotation3D
            {
                get { return m_ParticleSystem.m_Main.startRotation3D; }
                set { m_ParticleSystem.m_Main.startRotation3D = value; }
            }

            public MinMaxCurve startRotationX
            {
                get { return m_ParticleSystem.m_Main.startRotationX; }
                set { m_ParticleSystem.m_Main.startRotationX = value; }
            }

            public MinMaxCurve startRotationY
            {
                get { return m_ParticleSystem.m_Main.startRotationY; }
                set { m_ParticleSystem.m_Main.startRotationY = value; }
            }

            public MinMaxCurve startRotationZ
            {
                get { return m_ParticleSystem.m_Main.startRotationZ; }
                set { m_ParticleSystem.m_Main.startRotationZ = value; }
            }

            public float flipRotation
            {
                get { return m_ParticleSystem.m_Main.flipRotation; }
                set { m_ParticleSystem.m_Main.flipRotation = value; }
            }

            public MinMaxGradient startColor
            {
                get { return m_ParticleSystem.m_Main.startColor; }
                set { m_ParticleSystem.m_Main.startColor = value; }
            }

            public MinMaxCurve gravityModifier
            {
                get { return m_ParticleSystem.m_Main.gravityModifier; }
                set { m_ParticleSystem.m_Main.gravityModifier = value; }
            }

            public ParticleSystemSimulationSpace simulationSpace
            {
                get { return m_ParticleSystem.m_Main.simulationSpace; }
                set { m_ParticleSystem.m_Main.simulationSpace = value; }
            }

            public float simulationSpeed
            {
                get { return m_ParticleSystem.m_Main.simulationSpeed; }
                set { m_ParticleSystem.m_Main.simulationSpeed = value; }
            }

            public bool useUnscaledTime
            {
                get { return m_ParticleSystem.m_Main.useUnscaledTime; }
                set { m_ParticleSystem.m_Main.useUnscaledTime = value; }
            }

            public ParticleSystemScalingMode scalingMode
            {
                get { return m_ParticleSystem.m_Main.scalingMode; }
                set { m_ParticleSystem.m_Main.scalingMode = value; }
            }

            public bool playOnAwake
            {
                get { return m_ParticleSystem.m_Main.playOnAwake; }
                set { m_ParticleSystem.m_Main.playOnAwake = value; }
            }

            public ParticleSystemEmitterVelocityMode emitterVelocityMode
            {
                get { return m_ParticleSystem.m_Main.emitterVelocityMode; }
                set { m_ParticleSystem.m_Main.emitterVelocityMode = value; }
            }

            public int maxParticles
            {
                get { return m_ParticleSystem.m_Main.maxParticles; }
                set { m_ParticleSystem.m_Main.maxParticles = value; }
            }

            public ParticleSystemStopAction stopAction
            {
                get { return m_ParticleSystem.m_Main.stopAction; }
                set { m_ParticleSystem.m_Main.stopAction = value; }
            }

            public ParticleSystemCullingMode cullingMode
            {
                get { return m_ParticleSystem.m_Main.cullingMode; }
                set { m_ParticleSystem.m_Main.cullingMode = value; }
            }

            public ParticleSystemRingBufferMode ringBufferMode
            {
                get { return m_ParticleSystem.m_Main.ringBufferMode; }
                set { m_ParticleSystem.m_Main.ringBufferMode = value; }
            }
        }
    }
}
