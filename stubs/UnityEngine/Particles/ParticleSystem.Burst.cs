// Stand-in for UnityEngine's ParticleSystem.Burst (the engine is not here).
namespace UnityEngine
{
    public partial class ParticleSystem
    {
        /// <summary>A burst of emission: when, how many, how often and how likely.</summary>
        [System.Serializable]
        public partial struct Burst
        {
            [SerializeField] private float m_Time;
            [SerializeField] private MinMaxCurve m_Count;
            [SerializeField] private int m_RepeatCount;
            [SerializeField] private float m_RepeatInterval;
            [SerializeField] private float m_Probability;

            public float time { get { return m_Time; } set { m_Time = value; } }
            public MinMaxCurve count { get { return m_Count; } set { m_Count = value; } }
            public int cycleCount { get { return m_RepeatCount; } set { m_RepeatCount = value; } }
            public float repeatInterval { get { return m_RepeatInterval; } set { m_RepeatInterval = value; } }
            public float probability { get { return m_Probability; } set { m_Probability = value; } }
        }
    }
}
