// Stand-in for UnityEngine's ParticleSystem.EmissionModule (the engine is not here).
namespace UnityEngine
{
    public partial class ParticleSystem
    {
        [SerializeField] internal EmissionData m_Emission = new EmissionData();

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        /// <summary>The stored values of the emission module.</summary>
        [System.Serializable]
        internal partial struct EmissionData
        {
            public bool enabled = true;
            public MinMaxCurve rateOverTime = new MinMaxCurve(10f);
            public MinMaxCurve rateOverDistance = new MinMaxCurve(0f);
            public Burst[] bursts = new Burst[0];

            public EmissionData()
            {
            }
        }

        /// <summary>
        /// Emission rates and bursts. A handle on the system: reading or writing a
        /// property reads or writes the system's stored value. Nothing is simulated.
        /// </summary>
        public partial struct EmissionModule
        {
            internal ParticleSystem m_ParticleSystem;

            internal EmissionModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public bool enabled
            {
                get { return m_ParticleSystem.m_Emission.enabled; }
                set { m_ParticleSystem.m_Emission.enabled = value; }
            }

            public MinMaxCurve rateOverTime
            {
                get { return m_ParticleSystem.m_Emission.rateOverTime; }
                set { m_ParticleSystem.m_Emission.rateOverTime = value; }
            }

            public MinMaxCurve rateOverDistance
            {
                get { return m_ParticleSystem.m_Emission.rateOverDistance; }
                set { m_ParticleSystem.m_Emission.rateOverDistance = value; }
            }

            /// <summary>The number of bursts.</summary>
            public int burstCount
            {
                get { Burst[] b = m_ParticleSystem.m_Emission.bursts; return b == null ? 0 : b.Length; }
            }

            /// <summary>Copies the bursts into the array given, as many as fit; returns how many were copied.</summary>
            public int GetBursts(Burst[] bursts)
            {
                Burst[] b = m_ParticleSystem.m_Emission.bursts ?? new Burst[0];
                int count = System.Math.Min(b.Length, bursts.Length);
                System.Array.Copy(b, bursts, count);
                return count;
            }

            /// <summary>Replaces the bursts with the ones given.</summary>
            public void SetBursts(Burst[] bursts)
            {
                SetBursts(bursts, bursts == null ? 0 : bursts.Length);
            }

            /// <summary>Replaces the bursts with the first <paramref name="size"/> of the ones given.</summary>
            public void SetBursts(Burst[] bursts, int size)
            {
                Burst[] copy = new Burst[size];
                if (size > 0)
                {
                    System.Array.Copy(bursts, copy, size);
                }
                m_ParticleSystem.m_Emission.bursts = copy;
            }
        }
    }
}
