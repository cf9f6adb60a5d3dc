// Stand-in for UnityEngine's ParticleSystemRenderer (the engine is not here).
namespace UnityEngine
{
    /// <summary>Draws a particle system; draws nothing here and keeps its settings.</summary>
    public partial class ParticleSystemRenderer : Renderer
    {
        [SerializeField] private ParticleSystemRenderMode m_RenderMode = ParticleSystemRenderMode.Billboard;
        [SerializeField] private ParticleSystemRenderSpace m_RenderAlignment = ParticleSystemRenderSpace.View;
        [SerializeField] private ParticleSystemSortMode m_SortMode = ParticleSystemSortMode.None;
        [SerializeField] private float m_SortingFudge;
        [SerializeField] private float m_CameraVelocityScale;
        [SerializeField] private float m_VelocityScale;
        [SerializeField] private float m_LengthScale = 2f;
        [SerializeField] private bool m_FreeformStretching;
        [SerializeField] private bool m_RotateWithStretchDirection = true;
        [SerializeField] private float m_NormalDirection = 1f;
        [SerializeField] private float m_MinParticleSize;
        [SerializeField] private float m_MaxParticleSize = 0.5f;
        [SerializeField] private Vector3 m_Flip = Vector3.zero;
        [SerializeField] private bool m_AllowRoll = true;
        [SerializeField] private Vector3 m_Pivot = Vector3.zero;
        [SerializeField] private SpriteMaskInteraction m_MaskInteraction = SpriteMaskInteraction.None;
        [SerializeField] private float m_ShadowBias;
        [SerializeField] private Mesh m_Mesh;

        public ParticleSystemRenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
        public ParticleSystemRenderSpace alignment { get { return m_RenderAlignment; } set { m_RenderAlignment = value; } }
        public ParticleSystemSortMode sortMode { get { return m_SortMode; } set { m_SortMode = value; } }
        public float sortingFudge { get { return m_SortingFudge; } set { m_SortingFudge = value; } }
        public float cameraVelocityScale { get { return m_CameraVelocityScale; } set { m_CameraVelocityScale = value; } }
        public float velocityScale { get { return m_VelocityScale; } set { m_VelocityScale = value; } }
        public float lengthScale { get { return m_LengthScale; } set { m_LengthScale = value; } }
        public bool freeformStretching { get { return m_FreeformStretching; } set { m_FreeformStretching = value; } }
        public bool rotateWithStretchDirection { get { return m_RotateWithStretchDirection; } set { m_RotateWithStretchDirection = value; } }
        public float normalDirection { get { return m_NormalDirection; } set { m_NormalDirection = value; } }
        public float minParticleSize { get { return m_MinParticleSize; } set { m_MinParticleSize = value; } }
        public float maxParticleSize { get { return m_MaxParticleSize; } set { m_MaxParticleSize = value; } }
        public Vector3 flip { get { return m_Flip; } set { m_Flip = value; } }
        public bool allowRoll { get { return m_AllowRoll; } set { m_AllowRoll = value; } }
        public Vector3 pivot { get { return m_Pivot; } set { m_Pivot = value; } }
        public SpriteMaskInteraction maskInteraction { get { return m_MaskInteraction; } set { m_MaskInteraction = value; } }
        public float shadowBias { get { return m_ShadowBias; } set { m_ShadowBias = value; } }
        public Mesh mesh { get { return m_Mesh; } set { m_Mesh = value; } }
    }
}
