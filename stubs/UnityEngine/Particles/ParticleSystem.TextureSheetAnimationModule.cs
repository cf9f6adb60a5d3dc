// Stand-in for UnityEngine's ParticleSystem.TextureSheetAnimationModule (the engine is not here).
using UnityEngine.Rendering;

namespace UnityEngine
{
    public partial class ParticleSystem
    {
        [SerializeField] internal TextureSheetAnimationData m_TextureSheetAnimation = new TextureSheetAnimationData();

        public TextureSheetAnimationModule textureSheetAnimation
        {
            get { return new TextureSheetAnimationModule(this); }
        }

        /// <summary>The stored values of the textureSheetAnimation module.</summary>
        [System.Serializable]
        internal partial struct TextureSheetAnimationData
        {
            public bool enabled = false;
            public ParticleSystemAnimationMode mode = ParticleSystemAnimationMode.Grid;
            public int numTilesX = 1;
            public int numTilesY = 1;
            public ParticleSystemAnimationType animation = ParticleSystemAnimationType.WholeSheet;
            public ParticleSystemAnimationTimeMode timeMode = ParticleSystemAnimationTimeMode.Lifetime;
            public MinMaxCurve frameOverTime = new MinMaxCurve(0f);
            public MinMaxCurve startFrame = new MinMaxCurve(0f);
            public int cycleCount = 1;
            public UVChannelFlags uvChannelMask = UVChannelFlags.UV0 | UVChannelFlags.UV1 | UVChannelFlags.UV2 | UVChannelFlags.UV3;
            public ParticleSystemAnimationRowMode rowMode = ParticleSystemAnimationRowMode.Custom;
            public int rowIndex = 0;
            public Vector2 speedRange = new Vector2(0f, 1f);
            public float fps = 30f;

            public TextureSheetAnimationData()
            {
            }
        }

        /// <summary>
        /// Sprite-sheet animation of the particle texture. A handle on the system: reading or writing a
        /// property reads or writes the system's stored value. Nothing is simulated.
        /// </summary>
        public partial struct TextureSheetAnimationModule
        {
            internal ParticleSystem m_ParticleSystem;

            internal TextureSheetAnimationModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public bool enabled
            {
                get { return m_ParticleSystem.m_TextureSheetAnimation.enabled; }
                set { m_ParticleSystem.m_TextureSheetAnimation.enabled = value; }
            }

            public ParticleSystemAnimationMode mode
            {
                get { return m_ParticleSystem.m_TextureSheetAnimation.mode; }
                set { m_ParticleSystem.m_TextureSheetAnimation.mode = value; }
            }

            public int numTilesX
            {
                get { return m_ParticleSystem.m_TextureSheetAnimation.numTilesX; }
                set { m_ParticleSystem.m_TextureSheetAnimation.numTilesX = value; }
            }

            public int numTilesY
            {
                get { return m_ParticleSystem.m_TextureSheetAnimation.numTilesY; }
                set { m_ParticleSystem.m_TextureSheetAnimation.numTilesY = value; }
            }

            public ParticleSystemAnimationType animation
            {
                get { return m_ParticleSystem.m_TextureSheetAnimation.animation; }
                set { m_ParticleSystem.m_TextureSheetAnimation.animation = value; }
            }

            public ParticleSystemAnimationTimeMode timeMode
            {
                get { return m_ParticleSystem.m_TextureSheetAnimation.timeMode; }
                set { m_ParticleSystem.m_TextureSheetAnimation.timeMode = value; }
            }

            public MinMaxCurve frameOverTime
            {
                get { return m_ParticleSystem.m_TextureSheetAnimation.frameOverTime; }
                set { m_ParticleSystem.m_TextureSheetAnimation.frameOverTime = value; }
            }

            public MinMaxCurve startFrame
            {
                get { return m_ParticleSystem.m_TextureSheetAnimation.startFrame; }
                set { m_ParticleSystem.m_TextureSheetAnimation.startFrame = value; }
            }

            public int cycleCount
            {
                get { return m_ParticleSystem.m_TextureSheetAnimation.cycleCount; }
                set { m_ParticleSystem.m_TextureSheetAnimation.cycleCount = value; }
            }

            public UVChannelFlags uvChannelMask
            {
                get { return m_ParticleSystem.m_TextureSheetAnimation.uvChannelMask; }
                set { m_ParticleSystem.m_TextureSheetAnimation.uvChannelMask = value; }
            }

            public ParticleSystemAnimationRowMode rowMode
            {
                get { return m_ParticleSystem.m_TextureSheetAnimation.rowMode; }
                set { m_ParticleSystem.m_TextureSheetAnimation.rowMode = value; }
            }

            public int rowIndex
            {
                get { return m_ParticleSystem.m_TextureSheetAnimation.rowIndex; }
                set { m_ParticleSystem.m_TextureSheetAnimation.rowIndex = value; }
            }

            public Vector2 speedRange
            {
                get { return m_ParticleSystem.m_TextureSheetAnimation.speedRange; }
                set { m_ParticleSystem.m_TextureSheetAnimation.speedRange = value; }
            }

            public float fps
            {
                get { return m_ParticleSystem.m_TextureSheetAnimation.fps; }
                set { m_ParticleSystem.m_TextureSheetAnimation.fps = value; }
            }
        }
    }
}
