// Stand-in for UnityEngine's ParticleSystem.MinMaxCurve (the engine is not here).
namespace UnityEngine
{
    public partial class ParticleSystem
    {
        /// <summary>
        /// A value given as a constant, a random pick between two constants, a curve or a random
        /// pick between two curves. As in the engine, constant shares its storage with
        /// constantMax and curve with curveMax.
        /// </summary>
        [System.Serializable]
        public partial struct MinMaxCurve
        {
            [SerializeField] private ParticleSystemCurveMode m_kind;
            [SerializeField] private float m_scale;
            [SerializeField] private AnimationCurve m_lowCurve;
            [SerializeField] private AnimationCurve m_highCurve;
            [SerializeField] private float m_low;
            [SerializeField] private float m_high;

            public MinMaxCurve(float constant)
            {
                this = default;
                m_high = constant;
            }

            public ParticleSystemCurveMode mode { get { return m_kind; } set { m_kind = value; } }
            public float curveMultiplier { get { return m_scale; } set { m_scale = value; } }
            public AnimationCurve curveMax { get { return m_highCurve; } set { m_highCurve = value; } }
            public AnimationCurve curveMin { get { return m_lowCurve; } set { m_lowCurve = value; } }
            public float constantMax { get { return m_high; } set { m_high = value; } }
            public float constantMin { get { return m_low; } set { m_low = value; } }
            public float constant { get { return m_high; } set { m_high = value; } }
            public AnimationCurve curve { get { return m_highCurve; } set { m_highCurve = value; } }

            /// <summary>
            /// The value at a normalized time. Of a random range, as in the engine's one-argument
            /// form, the maximum is taken.
            /// </summary>
            public float Evaluate(float time)
            {
                switch (m_kind)
                {
                    case ParticleSystemCurveMode.Constant:
                    case ParticleSystemCurveMode.TwoConstants:
                        return m_high;
                    default:
                        return m_highCurve == null ? 0f : m_highCurve.Evaluate(time) * m_scale;
                }
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }
    }
}
