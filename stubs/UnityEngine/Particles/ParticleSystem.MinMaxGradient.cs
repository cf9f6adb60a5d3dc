// Stand-in for UnityEngine's ParticleSystem.MinMaxGradient (the engine is not here).
namespace UnityEngine
{
    public partial class ParticleSystem
    {
        /// <summary>
        /// A colour given as one colour, a gradient, or a random pick between two of either. As
        /// in the engine, color shares its storage with colorMax and gradient with gradientMax.
        /// </summary>
        [System.Serializable]
        public partial struct MinMaxGradient
        {
            [SerializeField] private ParticleSystemGradientMode m_kind;
            [SerializeField] private Gradient m_lowGradient;
            [SerializeField] private Gradient m_highGradient;
            [SerializeField] private Color m_low;
            [SerializeField] private Color m_high;

            public MinMaxGradient(Color color)
            {
                this = default;
                m_kind = ParticleSystemGradientMode.Color;
                m_high = color;
            }

            public ParticleSystemGradientMode mode { get { return m_kind; } set { m_kind = value; } }
            public Gradient gradientMax { get { return m_highGradient; } set { m_highGradient = value; } }
            public Gradient gradientMin { get { return m_lowGradient; } set { m_lowGradient = value; } }
            public Color colorMax { get { return m_high; } set { m_high = value; } }
            public Color colorMin { get { return m_low; } set { m_low = value; } }
            public Color color { get { return m_high; } set { m_high = value; } }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }
    }
}
